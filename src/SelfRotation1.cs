/*
 * Spins the object about its z axis at Speed degrees per second. When needFade is set, lightImg
 * also fades to 0.7 alpha and back forever, starting half an interval late if delay is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SelfRotation1 : MonoBehaviour
{
    public int Speed;
    public float IntervalTime=1f;
    public bool delay;
    public Image lightImg;
    public bool needFade;
    void Start()
    {
        float delayTime=0f;
        if(delay)
        {
            delayTime=IntervalTime/2;
        }
        if(needFade)
        {
             lightImg.DOFade(0.7f, IntervalTime).SetLoops(-1, LoopType.Yoyo).SetDelay(delayTime);
        }
    }
    void Update()
    {
        gameObject.transform.Rotate(Vector3.forward, Speed * Time.deltaTime);
    }

}
