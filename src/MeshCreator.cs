/*
 * Instantiates the target under this transform, raised to wallHeight, and gives it the built mesh
 * for both rendering and a MeshCollider. It also adds a floor scaled to the map and applies one
 * frictionless physics material to both colliders.
 */
using UnityEngine;

/// <summary>
/// Creates a mesh using a mesh filter by taking created mesh data as an input
/// </summary>
public class MeshCreator : MonoBehaviour
{
    [SerializeField] private GameObject target, floor;

    public void DisplayMesh(MeshData meshData, MapData mapData, float wallHeight)
    {
        GameObject meshObject = Instantiate(target, transform, true);

        meshObject.transform.position = new Vector3(0, wallHeight, 0);
        
        Mesh mesh = meshData.CreateMesh();
        
        //display mesh
        meshObject.GetComponent<MeshFilter>().sharedMesh = mesh;
        
        //assign floor
        GameObject floorInstance = Instantiate(floor, transform, true);
        // Integer division truncates, so width 100 gives a scale of 10 and width 105 also gives
        // 10.
        floorInstance.transform.localScale = new Vector3(mapData.width / 10, 1 , mapData.height / 10);

        MeshCollider meshCollider = meshObject.AddComponent<MeshCollider>();
        meshCollider.sharedMesh = mesh;

        PhysicMaterial pm = new PhysicMaterial(); //no friction
        pm.dynamicFriction = 0;
        pm.staticFriction = 0;
        // Minimum combine lets the zero friction win over whatever friction the other collider in
        // a contact has.
        pm.frictionCombine = PhysicMaterialCombine.Minimum;
        pm.bounceCombine = PhysicMaterialCombine.Minimum;
        meshCollider.sharedMaterial = pm;
        floorInstance.GetComponent<Collider>().sharedMaterial = pm;
    }
}
