// Stand-in for DOTween (DG.Tweening): the MonoBehaviour, on its own GameObject,
// that advances every tween by Time.deltaTime each frame.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
