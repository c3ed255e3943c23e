// Stand-in for MegaFiers' MegaModifyObject, which applies the modifiers on its GameObject to the
// mesh. No mesh is built or drawn here, so rebuilding has nothing to do.
using UnityEngine;

public class MegaModifyObject : MonoBehaviour
{
    // Takes the current mesh (e.g. new text) as the undeformed base.
    public void ResetMeshInfo()
    {
    }

    // Re-applies the modifiers to the mesh.
    public void MeshUpdated()
    {
    }
}
