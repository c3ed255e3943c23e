/// <summary>
/// The RectTransform property RectTweenHelper.Tween animates.
/// </summary>
public enum RectTweenType
{
    LocalScale,
}
