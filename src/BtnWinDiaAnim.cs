/*
 * Plays named UI animations through IAY_AnimClip.Play: "btnshake" rotates each configured button
 * with DOTween, while "showencorage" and "setgradeposition" run identical steps that find the
 * EncourageLevelEffect, move its parent onto the grade text position and open it. CloseAnim and
 * CloseGrade act on state stored by an earlier Play call.
 */
using DG.Tweening;
using UnityEngine;
using SYVORIX.UIFrame;

public class BtnWinDiaAnim : MonoBehaviour, IAY_AnimClip
{

    [SerializeField]
    private AnimationCurve m_BtnShakeCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    private GameObject[] m_BtnTarget = null;
    [SerializeField]
    private float m_DurTime = 0;
    [SerializeField]
    private Vector3 m_EndRoaValue = Vector3.zero;
    [SerializeField]
    private GameObject m_GradeTextPos = null;
    Vector3 m_Postion = Vector3.zero;

    private Tween animTween;

    private EncourageLevelEffect encourageObject;

    public void Play(string animName)
    {
        if (animName == "btnshake")
        {
            for (int i = 0; i < m_BtnTarget.Length; i++)
            {
                // Every target gets its own tween to the same end rotation and curve, but
                // animTween keeps only the last one created.
                animTween = m_BtnTarget[i].transform.DORotate(m_EndRoaValue, m_DurTime).SetEase(m_BtnShakeCurve);
            }
        }
        else if(animName == "showencorage")
        {
            // Passing true lets GetComponentInChildren also return an inactive effect under the
            // object named EncourageLevel.
            encourageObject = GameObject.Find("EncourageLevel").GetComponentInChildren<EncourageLevelEffect>(true);
            if (encourageObject != null)
            {
                if (m_GradeTextPos != null)
                {
                    // TransformPoint through the root treats the grade text's local position as
                    // relative to the root, giving a world position for the effect's parent.
                    m_Postion = transform.root.TransformPoint(m_GradeTextPos.transform.localPosition);
                    encourageObject.transform.parent.position = m_Postion;
                }
                encourageObject.Open();
            }
        }
        else if (animName == "setgradeposition")
        {
            encourageObject = GameObject.Find("EncourageLevel").GetComponentInChildren<EncourageLevelEffect>(true);
            if (encourageObject != null)
            {
                if (m_GradeTextPos != null)
                {
                    m_Postion = transform.root.TransformPoint(m_GradeTextPos.transform.localPosition);
                    encourageObject.transform.parent.position = m_Postion;
                }
                encourageObject.Open();
            }
        }
    }

    public void CloseAnim()
    {
        if (animTween != null)
        {
            animTween.OnKill(null);
            animTween = null;
            // Only this object's own rotation is reset, and only when a tween reference was
            // stored.
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    public void CloseGrade()
    {
        // Does nothing until a Play call has located the effect.
        if (encourageObject != null)
        {
            encourageObject.Close();
        }
    }
}
