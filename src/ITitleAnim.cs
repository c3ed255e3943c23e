/*
 * Component base whose Play and AnimWithSize do nothing unless overridden.
 */
using UnityEngine;

public class ITitleAnim : MonoBehaviour {


    public virtual void Play(string animName) { }
    public virtual void AnimWithSize() { }


}
