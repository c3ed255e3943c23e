/*
 * Prompts for Facebook cloud sync and shows the sync-coin reward while that task is still
 * available. Passing the string "anim" enables connect mode, in which the connect button starts
 * the Facebook login and OnFBConnect listens for the result. In the other mode, the button just
 * closes with detail 1. After a confirmed sync, the task is completed. Two frames later, the
 * dialog either waits for FBSuccessDialog to close, then flies coins or closes after 0.3 s, or
 * re-enables input if that dialog isn't open. Both successful endings close with detail 2.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RalbeVex.Public;
using System.Collections;

///<summary>
///数据云同步界面UI逻辑
///</summary>
public class DataSyncDialog : AY_DialogView
{
    public GameObject m_SyncImg;
    public GameObject m_SyncCoinImg;
    public Text m_TextInfo;


    private bool isUseAnim; //弹窗适配
    private bool rewardCanReceived; //能否领取奖励

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        if (args != null)
        {
            // A non-null argument must be a string, or type is null and Equals fails.
            string type = args as string;
            if (type.Equals("anim"))
            {
                isUseAnim = true;
            }
        }

        if (isUseAnim)
        {
            onClose.AddListener(OnClose);
            FBHelper.onFBConnect.AddListener(OnFBConnect);
        }

        if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync"))
        {
            // The reward amount fills the {0} slot of the Info2 text.
            int reward = TaskManager.Instance.GetRewardByName("CoinsFBSync");
            m_TextInfo.text = string.Format(AY_Localization.GetViewText(viewName, "Info2"), reward);
            m_SyncImg.SetActive(true);
            rewardCanReceived = true;
        }
        else
        {
            m_SyncImg.SetActive(false);
            m_TextInfo.text = string.Format(AY_Localization.GetViewText(viewName, "Info1"));
        }
    }

    public override void OnUnload()
    {
        FBHelper.onFBConnect.RemoveListener(OnFBConnect);
        base.OnUnload();
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }


    private void OnFBConnect()
    {
        int begin_sync_id = AY_Data.GetInt(SaveCategory.taskRecorder, "begin_sync_id");
        int sync_success_id = AY_Data.GetInt(SaveCategory.taskRecorder, "sync_success_id");
        // Example: with begin 3 and success 3 the sync counts as confirmed; with 0 and 0 it does
        // not, because no sync has succeeded yet.
        if (AY_Facebook.IsConnected() && begin_sync_id == sync_success_id && sync_success_id > 0)
        {
            SetDisable();
            if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync"))
            {
                TaskManager.Instance.CompleteTask("CoinsFBSync", true, false, true);
            }

            int reward = TaskManager.Instance.GetRewardByName("CoinsFBSync");

            // If FBSuccessDialog isn't open two frames later, input is re-enabled and this dialog
            // stays open.
            GameUtils.WaitForFramesDo(2, () =>
            {
                AY_DialogView dialog = viewManager.GetDialog("FBSuccessDialog");
                if (dialog != null)
                {
                    dialog.onClose.AddListener(detail =>
                    {
                        // rewardCanReceived was set in OnLoad, so it reflects whether the task was
                        // available when this dialog opened.
                        if (rewardCanReceived)
                        {
                            DevelopEngine.MonoSingleton<CoinGroupManager>.Instance.CoinIncrease(m_SyncCoinImg.transform, reward, true, () =>
                            {
                                FirstConnectSucess();
                            });
                        }
                        else
                        {
                            //写死的延迟关闭，只为关闭框
                            StartCoroutine(closeDelay());
                        }
                    });
                }
                else
                {
                    SetEnable();
                }
            });
        }
    }

    void FirstConnectSucess()
    {
        //无论FB登录领奖弹窗是否存在都会走一直关闭流程
        //无论有没有弹出获取奖励弹窗都会关闭弹窗，若有会在回调处调用，若没有会在此处调用
        //成功领奖表示成功调用，用于remove监听器
        closeDetail = 2;
        NormalClose();
    }

    private IEnumerator closeDelay()
    {
        yield return new WaitForSeconds(0.3f);
        closeDetail = 2;
        NormalClose();
    }

    protected override void NormalClose()
    {
        base.NormalClose();
    }

    private void OnBtnConnectFBClick()
    {
        if (isUseAnim)
        {
            FBHelper.ConnectFBAndDoStackedOperation(FBHelper.ConnectCallback);
            AY_GTA.TrackeventSet("BtnDataSyncDialog");
        }
        else
        {
            // Outside connect mode, the button closes with detail 1 instead of connecting.
            closeDetail = 1;
            NormalClose();
        }
    }

    public override void OnExitEnd()
    {
        base.OnExitEnd();
    }

    private void OnClose(int detail)
    {
        // The listener removes itself so that it runs only once.
        onClose.RemoveListener(OnClose);
    }
}
