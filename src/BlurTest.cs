using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The blurred backdrop of a modal overlay: shows parentImg's sprite through the blur material
/// and raises the blur from none to full over d steps, counted in c. With zoomOut the screen layer
/// shrinks to m_ZoomScale over the same steps; the overlay scales it back when it closes.
/// </summary>
public class BlurTest : MonoBehaviour
{
    private const string BlurProperty = "_Size";

    public Material originalBlurMaterial;
    public Image parentImg;
    public bool zoomOut;
    public int c;
    public int d;

    [SerializeField] private float m_BlurSize = 3f;
    [SerializeField] private float m_ZoomScale = 0.9f;

    private Transform screenLayer;
    private bool inited;

    public void Init()
    {
        Image img = gameObject.AddComponent<Image>();
        img.sprite = parentImg.sprite;
        img.material = originalBlurMaterial;
        if (zoomOut)
        {
            screenLayer = AY_ViewManager.main.GetLayer("screen").transform;
        }
        inited = true;
    }

    void FixedUpdate()
    {
        if (!inited || c >= d)
        {
            return;
        }
        c++;
        float p = (float)c / d;
        if (originalBlurMaterial != null)
        {
            originalBlurMaterial.SetFloat(BlurProperty, m_BlurSize * p);
        }
        if (screenLayer != null)
        {
            screenLayer.localScale = Vector3.one * Mathf.Lerp(1f, m_ZoomScale, p);
        }
    }
}
