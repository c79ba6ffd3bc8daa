using UnityEditor;
using UnityEngine;

/// <summary>
/// Inspector of MapGenerator: regenerates the map from its seed with the Generate button, or on any
/// inspector change while autoUpdate is on.
/// </summary>
[CustomEditor(typeof(MapGenerator))]
public class MapGeneratorEditor : Editor
{
    public override void OnInspectorGUI()
    {
        MapGenerator mapGenerator = (MapGenerator)target;

        if (DrawDefaultInspector() && mapGenerator.autoUpdate)
        {
            mapGenerator.Generate();
        }

        if (GUILayout.Button("Generate"))
        {
            mapGenerator.Generate();
        }
    }
}
