// Stand-in for MegaFiers' MegaBend, a modifier that bends the mesh by angle degrees. Only the
// setting is kept; no mesh is deformed here.
using UnityEngine;

public class MegaBend : MonoBehaviour
{
    public float angle = 0f;
}
