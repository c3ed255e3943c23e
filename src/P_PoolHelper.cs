using UnityEngine;

public static class P_PoolHelper
{
    /// <summary>
    /// Adds inactive copies of the pool's prefab under the pool until it holds count objects.
    /// </summary>
    public static void InitPool(P_ObjectPool pool, int count)
    {
        while (pool.Count < count)
        {
            GameObject go = Object.Instantiate(pool.prefab);
            go.transform.SetParent(pool.transform, false);
            go.SetActive(false);
            pool.Pool.Add(go);
        }
    }

    /// <summary>
    /// Hides every pooled object and puts it back under the pool.
    /// </summary>
    public static void BackToPool(P_ObjectPool pool)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            GameObject go = pool.Pool[i];
            go.SetActive(false);
            go.transform.SetParent(pool.transform, false);
        }
    }
}
