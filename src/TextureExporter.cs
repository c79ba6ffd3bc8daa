using System.IO;
using UnityEngine;

/// <summary>
/// Functionality to export textures as .png files
/// </summary>
public static class TextureExporter
{
    /// <summary>
    /// Export to a .png file in /Asset/Export/
    /// </summary>
    /// <param name="texture">Texture to export</param>
    /// <param name="fileName">Name of the file</param>
    public static void ExportToPng(Texture2D texture, string fileName)
    {
        fileName += ".png";

        string filePath = Path.Join(Application.dataPath, "Export", fileName);
        // Changes the caller's texture filter mode too, not only the exported file.
        texture.filterMode = FilterMode.Point;

        // Encode texture into PNG then write bytes to file
        byte[] bytes = texture.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);

        Debug.Log("File " + fileName + " exported. (" + filePath + ")");
    }
}
