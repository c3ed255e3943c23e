using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of m_Prefab kept under this object. P_PoolHelper fills it and takes the
/// objects back; users pick objects from Pool by index or name.
/// </summary>
public class P_ObjectPool : MonoBehaviour
{
    [SerializeField] private GameObject m_Prefab;

    private List<GameObject> m_Pool = new List<GameObject>();

    public List<GameObject> Pool
    {
        get { return m_Pool; }
    }

    public int Count
    {
        get { return m_Pool.Count; }
    }

    public GameObject prefab
    {
        get { return m_Prefab; }
    }
}
