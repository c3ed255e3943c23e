/*
 * Lets an animation name drive the AY_GridView on the same object: "enter" or "exit", in any
 * letter case, plays its items' enter or exit animation, and other names do nothing.
 */
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;

[RequireComponent(typeof(AY_GridView))]
public class GridViewEffect : MonoBehaviour, IAY_AnimClip {

    public void Play(string animName) {
        AY_GridView anim = GetComponent<AY_GridView>();
        if (anim != null) {
            if (animName.ToLower() == "enter") {
                anim.PlayItemsEnterAnim();
            } else if (animName.ToLower() == "exit") {
                anim.PlayItemsExitAnim();
            }
        }
    }
}
