using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour
{
    [SerializeField] private bool use32BitIndices;

    void Start()
    {
        //Accumulate data about each mesh in the object
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        var instances = new CombineInstance[meshFilters.Length];
        
        for (int i = 0; i < meshFilters.Length; i++)
        {
            instances[i].mesh = meshFilters[i].sharedMesh;
            instances[i].transform = meshFilters[i].transform.localToWorldMatrix;
            
            //Turn off the mesh filter so the unoptimized, separate mesh isn't rendered
            meshFilters[i].gameObject.SetActive(false);
        }

        //Link the meshes together
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.indexFormat = use32BitIndices ? IndexFormat.UInt32 : IndexFormat.UInt16;
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(instances);

        transform.gameObject.SetActive(true);
        transform.position = Vector3.zero;
    }
}
