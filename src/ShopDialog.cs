/*
 * Runs the coin shop dialog. On init it fills the price and amount labels from IAP data. On load
 * it builds a purchase payload, sets up the reward-video button, and subscribes to the ad-loaded
 * and purchase-result events, which OnUnload removes again. Each buy button waits briefly, then
 * disables input and shows a loading HUD, and asks GoodsManager to buy one frame later.
 * OnBuyResult turns input back on and either plays a coin animation before closing or pops
 * ShopFailedDialog. The video button's visibility, layout spacing and sprites follow the remaining
 * ad count and ad availability, and are refreshed on load, when an ad finishes loading, and after
 * a video is watched.
 */
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FilterMode = UnityEngine.FilterMode;

public class ShopDialog : AY_DialogView
{
    #region constants and readonly

    #endregion


    #region editor fields

    /// <summary>
    /// Card that RestPurchaseState resizes to 784x268 and centers once ads are removed.
    /// </summary>
    [SerializeField] GameObject m_LastPurchaseItem;

    /// <summary>
    /// RestPurchaseState hides entry 0 and shows entry 1 once ads are removed, so the array needs
    /// at least two entries.
    /// </summary>
    [SerializeField] GameObject[] m_ItemShow;

    [SerializeField] Text m_ItemCoinsText;

    [SerializeField] GameObject m_NoAdsBtn;

    #endregion

    #region variables

    private int reward;
    private int beginCoin;

    private bool inited = false;
    private bool isShare = false;

    private bool needPlaylikeAnim = false;

    /// <summary>
    /// Each tag's GameObject name is the IAP product key and the goods id matched in OnBuyResult.
    /// The last entry only gets a price and never an amount or a coin animation.
    /// </summary>
    public Text[] PriceTag;

    /// <summary>
    /// Parallel to PriceTag. Only the first PriceTag.Length - 1 entries are written, because the
    /// loop breaks on the last tag before it touches this array.
    /// </summary>
    public Text[] PriceBgTitle;

    /// <summary>
    /// Parallel to PriceTag. This is where the coin animation starts for the matching package in
    /// OnBuyResult.
    /// </summary>
    public Transform[] BuySuccessCoins;

    #endregion

    /// <summary>
    /// Price labels are filled before base initialization, so they are set before the first load.
    /// </summary>
    public override void OnInit()
    {
        UpdatePriceTag();
        AY_GTA.TrackeventPopupView(viewName);
        base.OnInit();
    }

    #region public methods

    string showType = string.Empty;

    private string developerPayload = string.Empty;

    #endregion


    /// <summary>
    /// The payload is viewName and showType joined by a dot. For example, viewName "Shop" with args
    /// "menu" gives "Shop.menu". Null args leave showType empty, which gives "Shop.".
    /// </summary>
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        if (args != null)
            showType = args.ToString();

        developerPayload = string.Format("{0}.{1}", viewName, showType);

        int adsBtnStatus;
        string adRewardVideoShouldShow;
        // This refreshes the video button visuals and also returns its status and the should-show
        // string, which the entry-show event logs.
        UpdateVideoBtnStateInternal(out adsBtnStatus, out adRewardVideoShouldShow);
        EventTrackHelper.LogADV_RDA_ENTRY_SHOW("RewardVideo_Shop", AY_AdsUtils.IsRewardAdAvaliable() ? 1 : 0, adsBtnStatus, adRewardVideoShouldShow);

        // Paired with the RemoveListener in OnUnload, so the handler does not outlive the loaded
        // dialog.
        AY_EventDispatcher.Instance.AddListener("reward_ad_loaded", OnAdsCacheSuccess);

        // OnClose removes itself, so it stays attached only until the first close after this load.
        onClose.AddListener(OnClose);
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        RestPurchaseState();
        EventTrackHelper.LogSHOP_1(developerPayload);
    }

    /// <summary>
    /// Runs when the no-ads item count is positive or ads are removed by AY_AdsUtils. It then hides
    /// the no-ads button, enlarges m_LastPurchaseItem and swaps the m_ItemShow pair.
    /// m_LastPurchaseItem and m_ItemShow must be assigned.
    /// </summary>
    private void RestPurchaseState()
    {
        if (AY_ItemMgr.GetItemCount(AY_ItemMgr.GetDestItemByID("noads")) > 0 || AY_AdsUtils.IsRemoveAdsByAvidly())
        {

            if (m_NoAdsBtn)
                m_NoAdsBtn.SetActive(false);

            RectTransform actionItemRect = m_LastPurchaseItem.GetComponent<RectTransform>();
            if (actionItemRect != null)
            {
                actionItemRect.sizeDelta = new Vector2(784, 268);
                actionItemRect.anchoredPosition = new Vector2(0, 0);
            }
            m_ItemShow[0].SetActive(false);
            m_ItemShow[1].SetActive(true);
        }
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }

    private void OnClose(int detail)
    {

        onClose.RemoveListener(OnClose);
    }

    public override void OnUnload()
    {
        GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
        AY_EventDispatcher.Instance.RemoveListener("reward_ad_loaded", OnAdsCacheSuccess);
        base.OnUnload();
    }

    #region Event

    /// <summary>
    /// Share
    /// </summary>
    void OnBtnShareClick()
    {
        // Result code 1 is logged as failed and 0 as success. Any other code does nothing. Success
        // completes the CoinsFbShare task and stores its reward value in reward.
        AY_Facebook.ShareNewLink((detail) =>
        {
            if (detail == 1)
            {
                Debug.Log("AY_Share.RESULE_CODE_FAILED");
            }
            else if (detail == 0)
            {
                Debug.Log("AY_Share.RESULT_CODE_SUCCESSED");
                TaskManager.Instance.CompleteTask("CoinsFbShare", true, true, true);
                reward = TaskManager.Instance.GetRewardByName("CoinsFbShare");
            }
        });
    }

    void OnBtnShare1Click()
    {
        AY_Share.ShareWithFacebook((detail) =>
        {
            if (detail == 1)
            {
                Debug.Log("AY_Share.RESULE_CODE_FAILED");
            }
            else if (detail == 0)
            {
                Debug.Log("AY_Share.RESULT_CODE_SUCCESSED");
            }
        });
    }

    /// <summary>
    /// Like
    /// </summary>
    public static void ShowFBLike()
    {
        // Static, so it can be used without a dialog instance. The page opens and the like is
        // tracked 0.1 seconds later.
        GameUtils.WaitForSecondsDo(0.1f, delegate ()
        {
            string url = "https://fanpage.example/";
            Application.OpenURL(url);
            AY_GTA.TrackeventFbLike();
        });
    }
    void OnBtnLikeClick()
    {
        ShowFBLike();
        // The task is completed, the reward stored and needPlaylikeAnim raised only when the
        // availability check passes. The page opens either way.
        if (TaskManager.Instance.CheckTaskAvailable("CoinsFBLike", true))
        {
            TaskManager.Instance.CompleteTask("CoinsFBLike", true, false, true);
            reward = TaskManager.Instance.GetRewardByName("CoinsFBLike");
            needPlaylikeAnim = true;
        }
    }

    protected override void NormalClose()
    {
        base.NormalClose();
    }

    void OnBtnNoAdsClick()
    {
        AY_GTA.TrackeventShopClick("btn_NoAds");
        BuyNoAds();
    }

    /// <summary>
    /// Each buy button passes its package number n through BuyMessage, which becomes goods id
    /// "pkg_coin_n".
    /// </summary>
    void OnBtnBuy5Click()
    {
        AY_GTA.TrackeventShopClick("btn_Buy5");
        StartCoroutine(BuyMessage(5));
    }

    void OnBtnBuy4Click()
    {
        AY_GTA.TrackeventShopClick("btn_Buy4");
        StartCoroutine(BuyMessage(4));
    }
    void OnBtnBuy3Click()
    {
        AY_GTA.TrackeventShopClick("btn_Buy3");
        StartCoroutine(BuyMessage(3));
    }

    void OnBtnBuy2Click()
    {
        AY_GTA.TrackeventShopClick("btn_Buy2");
        StartCoroutine(BuyMessage(2));
    }
    void OnBtnBuy1Click()
    {
        AY_GTA.TrackeventShopClick("btn_Buy1");
        StartCoroutine(BuyMessage(1));
    }

    /// <summary>
    /// The 0.15 second delay runs as a coroutine on this dialog, so it stops if the dialog's
    /// GameObject is deactivated or destroyed before it finishes.
    /// </summary>
    IEnumerator BuyMessage(int type)
    {
        yield return new WaitForSeconds(0.15f);
        BuyCoin(type);
    }

    void OnBtnRestoreClick()
    {
        AY_ViewManager.main.PopupDialogByDef("RestoreDialog");
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Each tag shows its localized price, or "$--" when the price is missing. Non-last tags also
    /// show their "var_value" amount, with a comma inserted three digits from the end: "12000"
    /// becomes "12,000", and "500" is left as is.
    /// </summary>
    private void UpdatePriceTag()
    {
        for (int i = 0; i < PriceTag.Length; i++)
        {
            string priceTxt = AY_IAPMgr.GetIapData(PriceTag[i].name, "localized_price");

            string priceNum = "";
            if (i == PriceTag.Length - 1)
            {
                priceNum = AY_IAPMgr.GetIapData(PriceTag[i].name, "local_title");
            }
            else
            {
                priceNum = AY_IAPMgr.GetIapData(PriceTag[i].name, "var_value");
            }

            PriceTag[i].text = string.IsNullOrEmpty(priceTxt) ? "$--" : priceTxt;
            // The last tag stops here after its price is set, so no PriceBgTitle entry is needed
            // for it.
            if (i == (PriceTag.Length - 1))
            {
                break;
            }
            if (!string.IsNullOrEmpty(priceNum))
            {
                string priceNumStr = string.Empty;
                if (priceNum.Length > 3)
                {
                    priceNumStr = priceNum.Insert(priceNum.Length - 3, ",");
                }
                else
                {
                    priceNumStr = priceNum;
                }

                // A missing price overrides the amount, so the amount label also shows "$--".
                PriceBgTitle[i].text = string.IsNullOrEmpty(priceTxt) ? "$--" : priceNumStr;
                if (i == PriceTag.Length - 2)
                {
                    // The second-to-last package's amount is copied to m_ItemCoinsText.
                    m_ItemCoinsText.text = PriceBgTitle[i].text;
                }
            }
            else
            {
                // When the amount is missing, the label shows "--", or "$--" when the price is
                // also missing.
                PriceBgTitle[i].text = string.IsNullOrEmpty(priceTxt) ? "$--" : "--";
            }
        }
    }

    /// <summary>
    /// Counts the open views named ShopFailedDialog among the view manager's current views.
    /// </summary>
    private int GetShopFailedDlgCount()
    {
        var views = viewManager.GetCurrViews();
        int count = 0;
        for (var i = 0; i < views.Length; i++)
        {
            if (views[i].viewName == "ShopFailedDialog")
                count++;
        }
        return count;
    }

    /// <summary>
    /// Input and the loading HUD are restored first for every feedback value. Feedback 0 closes the
    /// shop, feedback 1 opens ShopFailedDialog with buyId, and feedback 2 changes nothing more.
    /// When feedback is 0 but a ShopFailedDialog is already open, the shop stays open.
    /// </summary>
    private void OnBuyResult(int feedback, int buyId, string goodsId, int coinCount)
    {
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false);
        if (feedback == 0)
        {
            int dlgCount = GetShopFailedDlgCount();
            if (dlgCount <= 0)
            {
                // Shared closing step. It disables input again, fires onBeginClose with
                // closeDetail, and closes this dialog by GameObject name with the close effect.
                UnityAction onComplete = () =>
                {
                    viewManager.SetDisable();
                    onBeginClose.Invoke(closeDetail);
                    viewManager.CloseDialog(gameObject.name, AY_Tween.Hash(new object[] { "name", DIALOG_CLOSE }));
                };

                if (CoinGroupManager.Instance != null)
                {
                    viewManager.SetDisable();
                    SetDisable();
                    bool inFlag = false;
                    for (int i = 0; i < PriceTag.Length; i++)
                    {
                        var tagName = PriceTag[i].name;
                        // Only non-last tags whose name equals goodsId get the coin fly-in, with
                        // coinCount coins from BuySuccessCoins[i], and the dialog closes when it
                        // completes. With no match, the dialog closes after 0.5 seconds.
                        if (goodsId.Equals(tagName) && i != PriceTag.Length - 1)
                        {
                            CoinGroupManager.Instance.CoinIncreaseNoRewardAnim(BuySuccessCoins[i], coinCount, true, onComplete);
                            inFlag = true;
                            break;
                        }
                    }
                    if (!inFlag)
                    {
                        WaitForSecondsDo(0.5f, () =>
                        {
                            onComplete();
                        });
                    }
                }
                else
                {
                    WaitForSecondsDo(0.5f, () =>
                    {
                        onComplete();
                    });
                }
            }
        }
        else if (feedback == 1)
        {
            viewManager.SetEnable();
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if (feedback == 2)
        {
            viewManager.SetEnable();
        }
    }

    /// <summary>
    /// buy hint
    /// </summary>
    private void BuyHint(int type)
    {
        // For example, type 3 gives goods id "hint_3". Input is disabled and the HUD shown before
        // the purchase call, which waits one frame.
        string goodsId = "hint_" + type;

        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyHint(goodsId, true);
        });
    }

    /// <summary>
    /// buy noads
    /// </summary>
    private void BuyNoAds()
    {
        //	Coin change
        beginCoin = GoodsManager.coinCount;

        // Same flow as BuyCoin, but it tracks a button click and passes true as the second BuyCoin
        // argument.
        string goodsId = "noads";
        AY_GTA.TrackeventButtonClick(goodsId, "ShopDialog");
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyCoin(goodsId, true, developerPayload);
        });
    }

    private void BuyCoin(int type)
    {
        //	Coin change
        beginCoin = GoodsManager.coinCount;

        // For example, type 3 gives "pkg_coin_3". The current coin count is saved in beginCoin
        // before buying.
        string goodsId = "pkg_coin_" + type;
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyCoin(goodsId, false, developerPayload);
        });
    }

    /// <summary>
    /// Video button parts. Each Nor/Dis sprite pair is chosen by SetAdsCacheButtonState depending
    /// on whether a reward ad is available.
    /// </summary>
    [SerializeField] GameObject m_VideoBtn;
    [SerializeField] GameObject m_TimesGroupObj;
    [SerializeField] Image m_VideoBtnImg;
    [SerializeField] Sprite m_VideoBtnNorSpr;
    [SerializeField] Sprite m_videoBtnDisSpr;

    [SerializeField] Image m_VideoIconImg;
    [SerializeField] Sprite m_VideoIconNorSpr;
    [SerializeField] Sprite m_videoIconDisSpr;

    [SerializeField] Image m_VideoTextBgImg;
    [SerializeField] Sprite m_VideoTextBgNorSpr;
    [SerializeField] Sprite m_videoTextBgDisSpr;

    [SerializeField] GameObject m_VideoNorObj;
    [SerializeField] GameObject m_VideoDisObj;
    [SerializeField] Text m_VideoTimesText;

    /// <summary>
    /// The layout spacing is 37 while the video button is shown and 100 while it is hidden.
    /// </summary>
    [SerializeField] VerticalLayoutGroup m_GridSort;
    /// <summary>
    /// Refreshes the button and discards the status values, which only OnLoad logs.
    /// </summary>
    void UpdateVideoBtnState()
    {
        int adsBtnStatus;
        string adRewardVideoShouldShow;
        UpdateVideoBtnStateInternal(out adsBtnStatus, out adRewardVideoShouldShow);
    }

    /// <summary>
    /// btnStatus is 1 when the button is shown and 0 when it is hidden. Any non-empty should-show
    /// string hides it. Otherwise, when the remaining count loads, zero or fewer left hides the
    /// button. A positive count shows the button with a times label: 3 uses the "VideoTimes" text
    /// and 1 uses "VideoTime". When the count fails to load, the button shows without the times
    /// group.
    /// </summary>
    void UpdateVideoBtnStateInternal(out int btnStatus, out string adRewardVideoShouldShow)
    {
        btnStatus = 1;
        adRewardVideoShouldShow = AY_AdsUtils.AdRewardVideoShouldShow("RewardVideo_Shop");
        if (string.IsNullOrEmpty(adRewardVideoShouldShow))
        {
            bool loadSuccess = true;
            int leftTimes = 0;
            int videoValue = 0;
            AY_AdsUtils.GetRewardVideoLeftCount("RewardVideo_Shop", out loadSuccess, out leftTimes, out videoValue);
            if (loadSuccess)
            {
                if (leftTimes <= 0)//今日视频用完
                {
                    btnStatus = 0;
                    this.m_VideoBtn.SetActive(false);
                    this.m_GridSort.spacing = 100;
                }
                else//正常状态
                {
                    btnStatus = 1;
                    this.m_VideoBtn.SetActive(true);
                    this.m_GridSort.spacing = 37;

                    this.m_TimesGroupObj.SetActive(true);

                    this.m_VideoTimesText.gameObject.SetActive(true);
                    this.m_VideoTimesText.text = leftTimes > 1 ? string.Format(AY_Localization.GetViewText(viewName, "VideoTimes"), leftTimes) : string.Format(AY_Localization.GetViewText(viewName, "VideoTime"), leftTimes);
                    
                    SetAdsCacheButtonState();
                }
            }
            else
            {
                btnStatus = 1;
                this.m_VideoBtn.SetActive(true);
                this.m_GridSort.spacing = 37;

                this.m_TimesGroupObj.SetActive(false);
                
                this.m_VideoTimesText.gameObject.SetActive(false);
                SetAdsCacheButtonState();
            }
        }
        else
        {
            btnStatus = 0;
            this.m_VideoBtn.SetActive(false);
            this.m_GridSort.spacing = 100;
        }
    }

    /// <summary>
    /// Picks the normal or disabled sprites and child object from the current ad availability, and
    /// always ends by activating the button.
    /// </summary>
    void SetAdsCacheButtonState()
    {
        if (AY_AdsUtils.IsRewardAdAvaliable())
        {
            this.m_VideoBtnImg.sprite = this.m_VideoBtnNorSpr;
            this.m_VideoIconImg.sprite = this.m_VideoIconNorSpr;
            this.m_VideoTextBgImg.sprite = this.m_VideoTextBgNorSpr;
            this.m_VideoNorObj.SetActive(true);
            this.m_VideoDisObj.SetActive(false);
        }
        else
        {
            this.m_VideoBtnImg.sprite = this.m_videoBtnDisSpr;
            this.m_VideoIconImg.sprite = this.m_videoIconDisSpr;
            this.m_VideoTextBgImg.sprite = this.m_videoTextBgDisSpr;
            this.m_VideoNorObj.SetActive(false);
            this.m_VideoDisObj.SetActive(true);
        }

        this.m_VideoBtn.SetActive(true);
    }

    /// <summary>
    /// Handler for "reward_ad_loaded". It re-runs the full state check so the sprites switch to the
    /// available look.
    /// </summary>
    void OnAdsCacheSuccess(AY_Event evt)
    {
        UpdateVideoBtnState();
    }

    /// <summary>
    /// An ad is shown only when one is available and the network is reachable. Otherwise
    /// VideoWatchErrorDialog opens. The click is logged in both cases. The ad callback disables
    /// this view before the result is handled.
    /// </summary>
    void OnBtnVideoClick()
    {
        bool adsAvaliable = AY_AdsUtils.IsRewardAdAvaliable() && Application.internetReachability != NetworkReachability.NotReachable;
        if (adsAvaliable)
        {
            AY_AdsUtils.ShowRewardAd((detail) =>
            {
                this.SetDisable();
                if (detail == 0)
                {
                    PressVideoPassLevel(true);
                }
                else
                {
                    PressVideoPassLevel(false);
                }
            }, "RewardVideo_Shop");
        }
        else
        {
            viewManager.PopupDialogByDef("VideoWatchErrorDialog");
        }

        EventTrackHelper.LogADV_RDA_ENTRY_CLICK("RewardVideo_Shop", adsAvaliable ? 1 : 0, 1);
    }

    /// <summary>
    /// Coins come from videoValue, re-read from the ad count lookup. Coins are granted only when
    /// the ad succeeded and videoValue is positive. The view is re-enabled after 0.2 seconds but
    /// the button stays non-interactable until the 1.3 second refresh. That refresh also updates
    /// PlayScreen's video button when one exists.
    /// </summary>
    private void PressVideoPassLevel(bool Success = false)
    {
        bool loadSuccess = true;
        int leftTimes = 0;
        int videoValue = 0;

        AY_AdsUtils.GetRewardVideoLeftCount("RewardVideo_Shop", out loadSuccess, out leftTimes, out videoValue);

        if (Success && videoValue > 0)
        {
            GoodsManager.IncreaseCoin(videoValue);

            CoinGroupManager.Instance.CoinIncrease(m_VideoBtn.transform, videoValue, true, null, false, true);

            WaitForSecondsDo(0.2f, () =>
            {
                this.m_VideoBtn.GetAddComponent<SYVORIX.AY_Button>().interactable = false;
                this.SetEnable();//设置enable恢复，不然领完钱，点击按钮无效
            });

            WaitForSecondsDo(1.3f, () =>
            {
                this.UpdateVideoBtnState();

                PlayScreen playScreen = FindObjectOfType<PlayScreen>();
                if (playScreen != null)
                {
                    playScreen.StartUpdateVideoBtn(false);
                }
                this.m_VideoBtn.GetAddComponent<SYVORIX.AY_Button>().interactable = true;
            });
        }
        else
        {
            // Without a reward, the button state is refreshed and input restored at once.
            this.UpdateVideoBtnState(); //时间用完了状态改变
            this.SetEnable();
        }
    }
    #endregion
}
