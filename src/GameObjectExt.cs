/*
 * Extension helpers for GameObject, Transform and Image that fetch or add components, or change
 * one position axis or colour channel while keeping the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class GameObjectExt
{
    public static T GetAddComponent<T>(this GameObject g) where T : Component
    {
        // Reuses an existing component so repeated calls never stack duplicates; one is added only
        // when none is found.
        T result = g.GetComponent<T>();
        if (result == null)
        {
            result = g.AddComponent<T>();
        }
        return result;
    }

    public static CanvasGroup GetCanvasGroup(this GameObject g)
    {
        return g.GetAddComponent<CanvasGroup>();
    }

    public static void SetLocalPosX(this Transform g, float PosX)
    {
        Vector3 LocalPos = g.localPosition;
        g.localPosition = new Vector3(PosX, LocalPos.y, LocalPos.z);
    }

    public static void SetLocalPosY(this Transform g, float PosY)
    {
        Vector3 LocalPos = g.localPosition;
        g.localPosition = new Vector3(LocalPos.x, PosY, LocalPos.z);
    }

    public static void SetImageColorAlpha(this Image img, float alpha)
    {
        // Color is a struct, so a copy is edited and reassigned; only alpha changes.
        Color color = img.color;
        img.color = new Color(color.r, color.g, color.b, alpha);
    }

    public static void SetImageColor(this Image img, Color color)
    {
        img.color = color;
    }
}
