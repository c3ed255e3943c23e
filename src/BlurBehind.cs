using UnityEngine;

/// <summary>
/// Blurs what is drawn behind its object. BlurZoomOutOverlay only keeps a field of this type and
/// does the blur through BlurTest, so nothing more is needed here.
/// </summary>
public class BlurBehind : MonoBehaviour
{
}
