using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A how-to-play slide showing a picture loaded by a StreamTextureLoader.
/// </summary>
public class TutorialSlideType1ItemView : MonoBehaviour
{
    private Dictionary<RectTransform, Vector2> boxSizes = new Dictionary<RectTransform, Vector2>();

    /// <summary>
    /// Fits each loaded picture inside the box its Image had at the first call, keeping the
    /// picture's aspect ratio: a 400x200 picture in a 600x600 box becomes 600x300.
    /// </summary>
    public void SetStreamImgSize()
    {
        StreamTextureLoader[] loaders = GetComponentsInChildren<StreamTextureLoader>(true);
        foreach (var loader in loaders)
        {
            Image img = loader.GetComponent<Image>();
            RectTransform rect = img.rectTransform;
            if (!boxSizes.ContainsKey(rect))
            {
                boxSizes.Add(rect, rect.sizeDelta);
            }
            Vector2 box = boxSizes[rect];
            Rect texRect = img.sprite.rect;
            float scale = Mathf.Min(box.x / texRect.width, box.y / texRect.height);
            rect.sizeDelta = new Vector2(texRect.width * scale, texRect.height * scale);
        }
    }
}
