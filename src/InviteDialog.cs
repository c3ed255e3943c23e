/*
 * Dialog view with no behaviour of its own beyond its base class.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SYVORIX;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class InviteDialog : SYVORIX.UIFrame.AY_DialogView
{
    public InviteDialog () : base () { }
}
