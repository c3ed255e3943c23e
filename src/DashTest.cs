/*
 * Draws a circle of radius 262.6 in the XY plane through the attached LineRenderer at start, then
 * creates a primitive plane.
 */
using System.Collections.Generic;
using UnityEngine;

public class DashTest : MonoBehaviour
{
    void Start()
    {
        LineRenderer lr = GetComponent<LineRenderer>();

        //半径
        float r = 262.6f;

        //円周上の一点の位置の入れる入れ物
        List<Vector3> points = new List<Vector3>();

        //円周上の点を計算する
        for (int i = 0; i < 360; ++i)
        {
            //角度を弧度法に変換する
            float sub = i * Mathf.PI * 2 / 360.0f;
            // Point i sits at i degrees, so i = 90 gives (0, 262.6, 0); the last point is at 359
            // degrees.
            points.Add(new Vector3(Mathf.Cos(sub) * r, Mathf.Sin(sub) * r, 0));
        }
        //頂点を配置する
        lr.positionCount = points.Count;
        lr.SetPositions(points.ToArray());

        //デバック用図形
        GameObject.CreatePrimitive(PrimitiveType.Plane);
    }
}
