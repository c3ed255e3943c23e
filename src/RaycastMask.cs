/*
 * Limits clicks on an Image to a shape inside its rectangle: Circle, Hexa, Cross or
 * Remove45Triangle, sized by validAreaPercent. IsRaycastLocationValid maps the screen point into
 * coordinates running 0 to 1 across the rect. It returns false, letting the click pass, for points
 * outside the chosen shape.
 */
using UnityEngine;
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
    [Range(0f,1f)]
    //有效区域占比
    public float validAreaPercent;
    public enum ClickAreaType
    { 
        Circle,
        Hexa,
        Cross,
        Remove45Triangle,
    }

    public ClickAreaType clickType;
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        RectTransform rectTrans = (RectTransform)transform;
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localPos);
        // Normalised position: with pivot 0.5 and width 100, local x -50 gives 0 and +50 gives 1.
        Vector2 centeroffset = new Vector2((localPos.x + rectTrans.pivot.x * rectTrans.rect.width) / rectTrans.rect.width, (localPos.y + rectTrans.pivot.y * rectTrans.rect.height) / rectTrans.rect.height);
        switch (clickType) {
            //六边形
            case ClickAreaType.Hexa:
                if (validAreaPercent > 0)
                {
                    // Dividing scales the hexagon about the bottom-left corner, so 0.5 shrinks it
                    // into the lower-left quarter. At full size the corners lie at (0,0.5),
                    // (0.25,1), (0.75,1), (1,0.5) and two at y 0.
                    centeroffset = centeroffset / validAreaPercent; 
                }
                else
                {
                    return false;
                }

                if (centeroffset.x < 0.25f)
                {
                    if (centeroffset.y > 2f * centeroffset.x + 0.5f)
                    {
                        return false;
                    }
                }
                if (centeroffset.y < -2f * centeroffset.x + 0.5f) {
                    return false;
                }

                if (centeroffset.x > 0.75f)
                {
                    if (centeroffset.y > -2f * centeroffset.x + 2.5f)
                    {
                        return false;
                    }
                }
                if (centeroffset.y < 2f * centeroffset.x - 1.5f || centeroffset.y > 1f) {
                    return false;
                }
                break;

            //圆形
            case ClickAreaType.Circle:
                // Accepts points within radius validAreaPercent / 2 of the centre in normalised
                // units, which is an ellipse on non-square rects; a value of 1 gives the inscribed
                // ellipse.
                if ((centeroffset.x - 0.5f) * (centeroffset.x - 0.5f) +(centeroffset.y-0.5f)*(centeroffset.y-0.5f) > validAreaPercent * validAreaPercent/4) {
                    return false;
                }
                break;

            //十字
            case ClickAreaType.Cross:
                // Bands of width validAreaPercent centred on both axes; e.g. 0.4 accepts x or y
                // strictly between 0.3 and 0.7.
                float zero = (1 - validAreaPercent) / 2;
                float one = zero + validAreaPercent;
                if(centeroffset.x > zero && centeroffset.x<one) {
                }else if (centeroffset.y > zero && centeroffset.y < one) {
                    
                }else {
                    return false;
                }
                break;

            //斜45度方块（预留）
            case ClickAreaType.Remove45Triangle:
                // Keeps a square rotated 45 degrees about the centre, where x + y lies within
                // validAreaPercent of 1 and y - x within validAreaPercent of 0.
                if (centeroffset.y < -centeroffset.x + 1 - validAreaPercent || centeroffset.y > -centeroffset.x + 1 + validAreaPercent || centeroffset.y > centeroffset.x + validAreaPercent || centeroffset.y < centeroffset.x - validAreaPercent)
                    return false;
                break;

        }
        return true;
    }
}
