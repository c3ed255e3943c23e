using UnityEngine;

/// <summary>
/// Puts a non-UI renderer (a LineRenderer or MeshRenderer) into the UI's draw order, and back to
/// the order it had when the component woke.
/// </summary>
public class RendererSorting : MonoBehaviour
{
    private Renderer m_Renderer;
    private int defaultOrder;
    private string defaultLayerName;

    void Awake()
    {
        m_Renderer = GetComponent<Renderer>();
        defaultOrder = m_Renderer.sortingOrder;
        defaultLayerName = m_Renderer.sortingLayerName;
    }

    public void SetLayer(int order, string layerName)
    {
        m_Renderer.sortingOrder = order;
        m_Renderer.sortingLayerName = layerName;
    }

    public void SetLayerToDefault()
    {
        SetLayer(defaultOrder, defaultLayerName);
    }
}
