/*
 * Decides when tutorial dialogs may pop up over a game screen, shows them, and lifts chosen UI
 * elements of the screen underneath to a tutorial layer, with cut-out holes and optional dash-line
 * images around them. InitConditionInfos must run first: it fills condDic from the "tutorCondInfo"
 * data, and every other lookup reads that dictionary. ShowDialog checks conditions with
 * CheckConditon, adds the dialog and records lifted transforms in dlgTransformDic.
 * SetMaskShowDepth and AddHolesByInfo then find each hole's path under the parent screen, raising
 * or reverting it for the current sequence step. Closing the dialog runs OnDlgViewClose, which
 * reverts the lifted elements, disables the dash lines and clears hasPopedDialog so another dialog
 * can show.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 649

/// <summary>
/// 新手教程管理器
/// </summary>
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton; the Instance getter fills it lazily.
	/// </summary>
	private static TutorialManager m_Instance;
	public static TutorialManager Instance
	{
	    get
		{
			// Lookup order is the cached field, then a search of the loaded scene, then a new
			// "[TutorialManager]" object that is kept across scene loads.
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<TutorialManager>();
				if (m_Instance == null)
				{
					GameObject go = new GameObject("[TutorialManager]");
					m_Instance = go.AddComponent<TutorialManager>();
					DontDestroyOnLoad(go);
				}
			}

			return m_Instance;
		}
	}
    /// <summary>
    /// Maps a dialog name key to the transforms raised to a tutorial layer, so CloseDialog can
    /// return each one with BackToPreLayer; AddDlgTransformsToDic keeps each list free of
    /// duplicates.
    /// </summary>
    private Dictionary<string, List<Transform>> dlgTransformDic = new Dictionary<string, List<Transform>>();

	/// <summary>
	/// GetDlgName turns these values into dialog names; values it does not map explicitly use the
	/// enum name, e.g. HintAndShuffleDlg gives "HintAndShuffleDlg".
	/// </summary>
	public enum DialogType{
		HandTutorialDialog = 0,
		HintAndShuffleDlg = 1,
		StarTutorialDlg = 2,
		SpecialLevelDlg = 3,
		LevelSceneTutorialDlg = 4,
		ExtraWordDlg = 5,
		DailyRewardDlg = 6,
		WelcomeDlg = 7,
		ExtraProgressDlg = 8,
		GoldenLetterTutorialDialog = 9,
		GoldenLetterHandTutorialDialog = 10,
		CrossyTutorialDlg = 11,
	}
	
	/// <summary>
	/// 洞的类型 
	/// <para>Rect：方形</para>
	/// <para>Round：圆形</para>
	/// <para>RoundRect：圆角矩形</para>
	/// </summary>
	public enum HoleType{
		Rect,
		Round,
		RoundRect,
	}
	
	/// <summary>
	/// One row of the tutorCondInfo data, keyed in condDic by dlgView; CheckConditon treats an
	/// empty fromView or mode as "any", and a level of zero or less as any level.
	/// </summary>
	public class ConditionInfo
	{
		public int level = -1;
		public string dlgView;
		public string fromView;
		public string mode;
		public List<HoleInfo> holeInfos;
	}
	
	/// <summary>
	/// 三角形洞的信息
	/// </summary>
	public class HoleInfo
	{
		/// <summary>
		/// 相对于Dialog的路径
		/// </summary>
		public string path;
		/// <summary>
		/// 按HoleMgr.holes的顺序 这些洞显示出来，不在此sequence中的则不显示
		/// </summary>
		public int[] sequence;
		public HoleType type;
		/// <summary>
		/// Parsed from a "W*H" string by ParseHoleInfo, e.g. "120*80" becomes (120, 80);
		/// AddHolesByInfo passes it to AddRoundRect.
		/// </summary>
		public Vector2 size;

		public override string ToString()
		{
			string str = string.Format("path = {0}, sequence = {1}, type = {2}, size = {3}", path, sequence, type, size);
			return str;
		}
	}
	
	/// <summary>
	/// Used as both the data category name and the resource path suffix, giving
	/// "Data/tutorCondInfo".
	/// </summary>
	private const string TUTOR_COND_INFO = "tutorCondInfo";
	
	/// <summary>
	/// Filled by InitConditionInfos with one entry per dlgView.
	/// </summary>
	public Dictionary<string, ConditionInfo> condDic = new Dictionary<string, ConditionInfo>();

	/// <summary>
	/// Gets the player.
	/// </summary>
	/// <value>The player.</value>
	private Player player
	{
		get
		{
			return GameApp.player;
		}
	}

	/// <summary>
	/// Set once the dash-line images for the open dialog have been created in SetMaskShowDepth;
	/// DisableDashLines clears it so the next dialog creates its own images.
	/// </summary>
	private bool imageInited = false;

	/// <summary>
	/// 获取Transform相对于parentTrans的路径。
	/// </summary>
	/// <param name="trans">Trans.</param>
	/// <param name="parentTrans">Parent trans.</param>
	private string RetrievePath(Transform trans, Transform parentTrans)
	{
		// Walks up from trans, prefixing each ancestor's name until parentTrans is reached, which
		// is left out; e.g. btn_Hint under PlayScreen/Bottom gives "Bottom/btn_Hint". If trans is
		// parentTrans itself, the result is just its own name.
		Transform curTrans = trans;
		string path = trans.name;
		while (curTrans.parent != null && curTrans != parentTrans)
		{
			curTrans = curTrans.parent;
			if (curTrans != parentTrans)
			{
				path = curTrans.name + "/" + path;
			}
		}

		return path;
	}
	
	/// <summary>
	/// 	根据每各洞对应的部分相对于Dialog的path和  Dialog名字添加对应的洞~~~~
	/// </summary>
	/// <returns></returns>
	/// <param name="dlg">Dlg.</param>
	/// <param name="sequence">Sequence.</param>
	public void AddHolesByInfo(AY_DialogView dlg, int sequence = 1)
	{
		// Turns the instance name back into the condDic key, e.g. "StarTutorialDialog(Clone)"
		// becomes "StarTutorialDialog". The dialog must have an entry in condDic, because the
		// result is used without a null check.
		ConditionInfo condInfo = GetConditionInfo(dlg.name.Replace("g(Clone)","g"));
		Poly2TriTest holeMgr = dlg.GetComponentInChildren<Poly2TriTest>();
		// Clears the holes of an earlier step before this step's set is added.
		holeMgr.Reset();
		
		for(int i = 0; i < condInfo.holeInfos.Count; i++)
		{
			// A hole takes part only if its sequence contains the current step; e.g. sequence
			// {1,3} is cut in steps 1 and 3 but not in step 2.
			if(Array.IndexOf(condInfo.holeInfos[i].sequence,sequence)>=0){
				Transform trans = TutorialManager.Instance.FindTransform(condInfo.holeInfos[i].path, condInfo.dlgView);
				holeMgr.AddRoundRect(trans as RectTransform, condInfo.holeInfos[i].size);
				
			}
		}
		// Called once, after every matching AddRoundRect call for this step.
		holeMgr.AddHoles();
	}


	/// <summary>
	/// 	显示某次参数对应的三角形洞
	///		根据教程的几个参数、 名称找到对应的 Transform ，根据其路径、type、 size等参数计算并设置三角形和对应图片
	/// </summary>
	/// <returns>The transform by depth.</returns>
	/// <param name="dlg">教程对话框的实例</param>
	/// <param name="sequence">Sequence.</param>
	public void SetMaskShowDepth(AY_DialogView dlg, int sequence = 1,bool canPress = false ,UnityEngine.Object[] spritesOrMat = null, Layers layer = Layers.ScreenTutorial, bool raycastEnabled = true, int tag = 0)
	{
		// Same name-to-key conversion as AddHolesByInfo; the name is also passed on to
		// FitDashLineSizeForStarTutorial.
		string dlgViewName = dlg.name.Replace("g(Clone)","g");
		ConditionInfo condInfo = GetConditionInfo(dlgViewName);
		Poly2TriTest holeMgr = dlg.GetComponentInChildren<Poly2TriTest>();
		// Runs once per open dialog. It registers every hole transform, not only the current
		// step's, and creates dash-line images that pair spritesOrMat[i] with holeInfos[i]. Holes
		// past the end of the array get no image.
		if(!imageInited)
		{
			for(int i = 0; i < condInfo.holeInfos.Count; i++)
			{
				Transform trans = TutorialManager.Instance.FindTransform(condInfo.holeInfos[i].path, condInfo.dlgView);
                Debug.Log(condInfo.holeInfos[i]);
				AddDlgTransformsToDic(condInfo.dlgView, trans); 
				if(spritesOrMat != null && i < spritesOrMat.Length)
				{
					var sprite = spritesOrMat[i] as UnityEngine.Sprite;
					var mat = spritesOrMat[i] as UnityEngine.Material;
					if(sprite != null)
					{
						holeMgr.AddDashLines(trans.gameObject, sprite, null, layer, tag);
					}
					
					if(mat != null)
					{
						holeMgr.AddDashLines(trans.gameObject, null, mat, layer, tag);
					}
				}
			}
			imageInited = true;
		}
		
		// Runs on every call. Holes in this step are raised through the string-keyed
		// SetMaskShowDepth overload; the others lose their added Canvas and raycaster and go back
		// to their previous layer. Image i is toggled on the assumption that holeMgr.images keeps
		// the same order as holeInfos.
		for(int i = 0; i < condInfo.holeInfos.Count; i++)
		{
			Transform trans = TutorialManager.Instance.FindTransform(condInfo.holeInfos[i].path, condInfo.dlgView);
			GameDebug.LogError(trans);
			if(Array.IndexOf(condInfo.holeInfos[i].sequence, sequence) >= 0)
			{
                TutorialManager.Instance.SetMaskShowDepth(condInfo.dlgView, trans.gameObject, layer, canPress, raycastEnabled, tag);
                if (spritesOrMat != null && i < spritesOrMat.Length)
                {
                    if (holeMgr.images[i] != null)
                        holeMgr.images[i].SetActive(true);
                }
            }
            else
			{
				TutorialManager.Instance.RevertMaskShowDepth(trans.gameObject);
				TutorialManager.Instance.BackToLayer(trans.gameObject);
				if (spritesOrMat != null && i < spritesOrMat.Length)
				{
                    if (holeMgr.images[i] != null)
                        holeMgr.images[i].SetActive(false);
                }
            }
		}
        // The size fixes run after visibility is set, and FitRoundedRectSize goes last because it
        // reads the sizeDelta that the two earlier fits write.
        DisableAnswerLineLayout(holeMgr);
        FitDashLineSizeForPressBg(holeMgr);
        FitDashLineSizeForStarTutorial(holeMgr, dlgViewName);
        FitRoundedRectSize(holeMgr);
    }

    /// <summary>
    /// For images under a parent whose name contains "AnswerLine", the parent's
    /// HorizontalLayoutGroup is disabled so it stops arranging its children, and the image is set
    /// to its sprite's native size.
    /// </summary>
    private void DisableAnswerLineLayout(Poly2TriTest holeMgr)
    {
        if (holeMgr.images.Count <= 0)
            return;

        Vector2 offSet = new Vector2(30, 35);
        for (int i = 0; i < holeMgr.images.Count; i++)
        {
            Transform parentTrans = holeMgr.images[i].transform.parent;
            if (parentTrans != null && parentTrans.name.Contains("AnswerLine"))
            {
                var layout = parentTrans.gameObject.GetAddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
                layout.enabled = false;
                var answerLineImg = holeMgr.images[i].GetComponent<UnityEngine.UI.Image>();
                if (answerLineImg != null)
                    answerLineImg.SetNativeSize();

            }
        }
    }


    /// <summary>
    /// Used when the dialog closes; hole paths that no longer resolve to a transform are skipped.
    /// </summary>
    private void RevertAllTrans(AY_DialogView dlg)
    {
        string dlgViewName = dlg.name.Replace("g(Clone)", "g");
        ConditionInfo condInfo = GetConditionInfo(dlgViewName);
        for (int i = 0; i < condInfo.holeInfos.Count; i++)
        {
            Transform trans = TutorialManager.Instance.FindTransform(condInfo.holeInfos[i].path, condInfo.dlgView);
            if (trans != null)
            {
                RevertMaskShowDepth(trans.gameObject);
                BackToLayer(trans.gameObject);
            }
        }
    }

    /// <summary>
    /// Looks at the first child of each image's parent; if that child is "PressBg", the image is
    /// sized to it plus (30,35), e.g. a 200x80 background gives a 230x115 dash line.
    /// </summary>
    private void FitDashLineSizeForPressBg(Poly2TriTest holeMgr)
    {
        if (holeMgr.images.Count <= 0)
            return;

        Vector2 offSet = new Vector2(30, 35);
        for (int i = 0; i < holeMgr.images.Count; i++)
        {
            Transform parentTrans = holeMgr.images[i].transform.parent.GetChild(0);
            if (parentTrans != null && parentTrans.name == "PressBg")
            {
                var rtf = holeMgr.images[i].transform as RectTransform;
                rtf.sizeDelta = (parentTrans as RectTransform).sizeDelta + offSet;
            }
        }
    }
    /// <summary>
    /// Takes the absolute sizeDelta because stretched RectTransforms can carry negative values, and
    /// passes it with the fixed arguments 10 and 2.
    /// </summary>
    private void FitRoundedRectSize(Poly2TriTest holeMgr)
    {
        for (int i = 0; i < holeMgr.images.Count; i++)
        {
            RectTransform rtf = holeMgr.images[i].transform as RectTransform;
            RoundedRectangle roundRectScript = holeMgr.images[i].GetComponent<RoundedRectangle>();
            if (roundRectScript != null)
            {
                roundRectScript.InitRoundedRect(Mathf.Abs(rtf.sizeDelta.x), Mathf.Abs(rtf.sizeDelta.y), 10, 2);
            }
        }
    }
    /// <summary>
    /// Sizes images under an "AnswerLine" parent to the parent plus (45,40), e.g. 300x60 becomes
    /// 345x100, overriding the native size set by DisableAnswerLineLayout. For the star tutorial it
    /// then asks the CoreController to set the star word background.
    /// </summary>
    private void FitDashLineSizeForStarTutorial(Poly2TriTest holeMgr, string dlgViewName)
    {
        if (holeMgr.images.Count <= 0)
            return;

        Vector2 offSet = new Vector2(45, 40);
        for (int i = 0; i < holeMgr.images.Count; i++)
        {
            Transform parentTrans = holeMgr.images[i].transform.parent;
            if (parentTrans != null && parentTrans.name.Contains("AnswerLine"))
            {
                var rtf = holeMgr.images[i].transform as RectTransform;
                rtf.sizeDelta = (parentTrans as RectTransform).sizeDelta + offSet;
            }
        }

        if (dlgViewName == "StarTutorialDialog")
        {
            CoreController core = GameObject.FindObjectOfType<CoreController>();
            core.SetStarWordBg();
        }
    }
    /// <summary>
    /// Moves dash-line images whose parent is one of the three named buttons to local position
    /// (0,4,0).
    /// </summary>
    private void FitDashLinePosForBtnHint(Poly2TriTest holeMgr)
    {
        if (holeMgr.images.Count <= 0)
            return;

        for (int i = 0; i < holeMgr.images.Count; i++)
        {
            string parentName = holeMgr.images[i].transform.parent.name;
            if (parentName  == "btn_Shuffle" || parentName == "btn_Hint" || parentName == "btn_Pass")
            {
                holeMgr.images[i].transform.localPosition = new Vector3(0, 4, 0);
            }
        }
    }

    /// <summary>
    /// 关闭虚线的显示等设置
    /// </summary>
    /// <param name="dlg"></param>
    public void DisableDashLines(AY_DialogView dlg)
    {
        Poly2TriTest holeMgr = dlg.GetComponentInChildren<Poly2TriTest>();
        holeMgr.DisableDashLines();
        imageInited = false;
    }

	/// <summary>
	/// 设置是否显示虚线
	/// </summary>
	/// <param name="go"></param>
	/// <param name="isActive"></param>
	private void SetDashLineSate(GameObject go, bool isActive)
	{
		// Toggles the last child of go, which is treated as its dash line; nothing happens if go
		// has no children.
		if (go.transform.childCount <= 0)
			return;
		
		if (go != null && go.transform.GetChild(go.transform.childCount - 1) != null)
			go.transform.GetChild(go.transform.childCount - 1).gameObject.SetActive(isActive);
		
	}

    /// <summary>
    /// "LevelSceneTutorialDialog" uses the LevelScreen, or the PackScreen if there is no
    /// LevelScreen; "DailyRewardDialog" uses the HomeScreen. Any other name, including
    /// FindTransform's default, resolves to the PlayScreen.
    /// </summary>
    private Transform GetParentTransByDlgName(string dlgName)
    {
        Transform parentTransform;
        if (dlgName == "LevelSceneTutorialDialog")
        {
            AY_ScreenView screen = FindObjectOfType<LevelScreen>();

            if (screen == null)
                screen = FindObjectOfType<PackScreen>();

            parentTransform = screen.transform;
        }
        else if (dlgName == "DailyRewardDialog")
        {
            parentTransform = FindObjectOfType<HomeScreen>().transform;
        }
        else
        {
            parentTransform = FindObjectOfType<PlayScreen>().transform;
        }
        return parentTransform;
    }
	
	/// <summary>
	/// 根据相对path查找transform
	/// </summary>
	/// <returns>The Transform.</returns>
	/// <param name="path">Path.</param>
    public Transform FindTransform(string path, string dlgName = "HomeScreen")
	{
        // Searches inactive objects too and returns the first transform whose relative path
        // matches, or null if none does; the parent itself matches a path equal to its own name.
        Transform parentTransform = GetParentTransByDlgName(dlgName);

        Transform[] transforms = parentTransform.GetComponentsInChildren<Transform>(true);

		Transform find = null;
		foreach(var trans in transforms)
		{
            if (RetrievePath(trans, parentTransform) == path)
			{
				find = trans;
				break;
			}
		}
		
		return find;
	}

    /// <summary>
    /// Same search as the name-based overload, but under a parent the caller gives.
    /// </summary>
    public Transform FindTransform(string path, Transform parrenTrans)
    {
        Transform[] transforms = parrenTrans.GetComponentsInChildren<Transform>(true);

        Transform find = null;
        foreach (var trans in transforms)
        {
            if (RetrievePath(trans, parrenTrans) == path)
            {
                find = trans;
                break;
            }
        }

        return find;
    }

    /// <summary>
    /// Creates the list for a new key on first use and skips transforms already in it.
    /// </summary>
    private void AddDlgTransformsToDic(string dlgName, Transform trans)
    {
        if (!dlgTransformDic.ContainsKey(dlgName))
        {
            List<Transform> transList = new List<Transform>();
            dlgTransformDic.Add(dlgName, transList);
        }

        List<Transform> transfromsList = dlgTransformDic[dlgName];
        if (!transfromsList.Contains(trans))
        {
            transfromsList.Add(trans);
        }
    }

	/// <summary>
	/// <para>设置层级</para>
	/// </summary>
	public void SetMaskShowDepth(string nameKey, GameObject go, Layers layer = Layers.ScreenTutorial, bool isPress = false, bool raycastEnabled = true, int tag = 0)
    {
        AddDlgTransformsToDic(nameKey, go.transform);

		AY_ViewManager.main.PopupToLayer(go.transform, layer, isPress, tag, raycastEnabled);

	}
	
	/// <summary>
	/// <para>回到指定层级的上一级</para>
	/// </summary>
	/// <param name="go"></param>
	private void BackToLayer(GameObject go)
	{
		AY_ViewManager.main.BackToPreLayer(go.transform);
	}
	
	/// <summary>
	/// <para>移除设置层级时添加的Canvas和GraphicRaycaster</para>
	/// </summary>
	public void RevertMaskShowDepth(GameObject go)
	{
		if (go.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
		{
			Destroy(go.GetComponent<UnityEngine.UI.GraphicRaycaster>());
		}
		
		if (go.GetComponent<Canvas>() != null)
		{
			Destroy(go.GetComponent<Canvas>());
		}
	}
	
	/// <summary>
	/// The last dialog added by ShowDialog; OnDlgViewClose reads it, and CloseDialog refuses to run
	/// while it is null.
	/// </summary>
	public AY_DialogView dlgView;
	/// <summary>
	/// The view that the last ShowDialog call popped its dialog from.
	/// </summary>
	public AY_UIView screenView;
	/// <summary>
	/// <para>关闭对话框</para> 
	/// <para>将记录的Transform还原到之前的层级。</para>
	/// </summary>
	public void CloseDialog(string nameKey)
	{
        // Both checks log and return without changing anything, so CloseDialog only acts on a key
        // that ShowDialog or the lifting methods have recorded.
        if (dlgView == null)
        {
            Debug.LogError("Error! Dialog not Popup From TutorialManager!");
            return;
        }

        if (!dlgTransformDic.ContainsKey(nameKey))
        {
            Debug.LogError("Error! Dic not Exist!");
            return;
        }

        List<Transform> transList = dlgTransformDic[nameKey];
        AY_ScreenView screen = AY_ViewManager.main.GetCurrScreen();
        // Shows the default banner again when the current screen wants one and has room for its
        // full height, since ShowDialog may have hidden it.
        if (screen.GetAdBannerMode() == ADBannerMode.show && 
            screen.GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight()) //之前可能关广告了..现在强制恢复
        {
            AY_AdsUtils.ShowADBanner("default"); //显示DEFAULT广告
        }
        AY_ViewManager mgr = AY_ViewManager.main;
        for (int i = 0; i < transList.Count; i++)
        {
            mgr.BackToPreLayer(transList[i]);
        }
        // Removing the key means a second CloseDialog for the same name only logs an error.
        dlgTransformDic.Remove(nameKey);
    }
    /// <summary>
    /// Dialog type of the most recent ShowDialog call.
    /// </summary>
    DialogType type;
    /// <summary>
    /// Set while a tutorial dialog is open, so ShowDialog refuses another until OnDlgViewClose
    /// clears it.
    /// </summary>
    bool hasPopedDialog = false;
    //对话框弹出的地点是fromView
	public bool ShowDialog(AY_UIView fromView, DialogType type, bool conditionShow = true, object args = null)
	{
        if (hasPopedDialog)
        {
            return false;
        }
        screenView = fromView; //This is the view to popUp Dialog.
        this.type = type;
		string dlgName = GetDlgName(type);
        Hashtable tableArgs = args as Hashtable;
        string defEff = null;
        if (tableArgs != null)
        {
            defEff = tableArgs["defEff"] as string;
        }

        // CheckConditon runs even when conditionShow is false, and for the star tutorial it
        // rewrites hole paths as a side effect; with conditionShow false a failed check does not
        // block the dialog.
        if (!CheckConditon(dlgName, fromView.name) && conditionShow) {
            return false;
        }
		// Sends a tutorial-view analytics event for four of the dialogs.
		SetTourGTA(dlgName);

        dlgView = fromView.AddView(AY_ViewType.Dialog, dlgName, AY_ViewManager.main.GetEffectParam(dlgName, null, 0, defEff), args) as AY_DialogView;
                
        hasPopedDialog = true;
        // Records the dialog itself under its name without "(Clone)" and lifts it to the Overlay
        // layer; the instance name must contain "(Clone)" or Substring gets a length of -1 and
        // throws.
        AddDlgTransformsToDic(dlgView.name.Substring(0, dlgView.name.IndexOf("(Clone)")), dlgView.transform);
        AY_ViewManager.main.PopupToLayer(dlgView.transform, Layers.Overlay, true, 1, true);
        AY_ScreenView screen = AY_ViewManager.main.GetCurrScreen();
        if (screen != null)
        {
            // Hides the banner when the dialog hides it or allows less height than the banner
            // needs.
            if (dlgView.GetAdBannerMode() == ADBannerMode.hide || 
                dlgView.GetAdBannerMaxHeight() < AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.HideADBanner();
            }
        }
        // OnDlgViewClose removes this listener itself, so each dialog is hooked only once.
        dlgView.onClose.AddListener(OnDlgViewClose);
		return true;
	}
	
	private void SetTourGTA(string dlgViewName)
	{
		if(dlgViewName.Equals("StarTutorialDialog")
            ||dlgViewName.Equals("GoldenLetterHandTutorialDialog")
            ||dlgViewName.Equals("GoldenLetterTutorialDialog")
            ||dlgViewName.Equals("LevelSceneTutorialDialog"))
		{
			AY_GTA.TrackeventTutorialView(dlgViewName, "auto");
		}
	}
	/// <summary>
	///PlayScreen上弹出教程
	/// </summary>
	/// <param name="fromView"></param>
	public void ShowDialogForPlayScreen(AY_UIView fromView)
	{
        // The new LevelInfo is replaced right away by the selected normal-mode level's info, which
        // is passed as args to the golden letter dialogs.
        LevelInfo lInfo = new LevelInfo();
        lInfo = GameApp.player.GetLevelInfo(GameMode.Normal, GameApp.player.SelectedLevel);
        // Each ConditionEvent gets an event key and a callback returning ShowDialog's result.
        // Because ShowDialog refuses while a dialog is open, the first dialog that shows blocks
        // the later ones in this method.
        player.ConditionEvent("ShowHintShuffleTutorial", () =>
        {
            return ShowDialog(fromView, DialogType.HintAndShuffleDlg);
        });

        // The hand tutorial for golden letters is shown directly, without an event key, while its
        // end flag is unset; the same flag also controls the following golden letter event.
        if (!AY_Data.GetBool("eventrecorder", "ShowGoldLetterHandTutorialEnd", false))
        {
            ShowDialog(fromView, DialogType.GoldenLetterHandTutorialDialog, true, lInfo);
        }

        if (!AY_Data.GetBool("eventrecorder", "ShowGoldLetterHandTutorialEnd", false))
        {
            player.ConditionEvent("ShowGoldenLetterTutorial", () =>
            {
                return ShowDialog(fromView, DialogType.GoldenLetterTutorialDialog, true, lInfo);
            });
        }

        player.ConditionEvent("ShowStarTutorial", () =>
        {
            return ShowDialog(fromView, DialogType.StarTutorialDlg);
        });

        player.ConditionEvent("ShowSpecialLevelTutorial", () =>
        {
            return ShowDialog(fromView, DialogType.SpecialLevelDlg);
        });
    }
    /// <summary>
    ///查询是否有教程要弹出
    /// </summary>
    /// <returns></returns>
    public bool HasTutorialShowForPlayScreen(out bool WillShowSpecialLevel)
    {
        // Tests six tutorial types against the PlayScreen's name and returns true at the first one
        // that passes CheckConditon and has no recorded "shown" flag.
        WillShowSpecialLevel =false;
        PlayScreen screen = FindObjectOfType<PlayScreen>();
        bool hasTutorialShow = false;
        DialogType[] types = { DialogType.HintAndShuffleDlg,
                               DialogType.StarTutorialDlg,
                               DialogType.SpecialLevelDlg,
                               DialogType.GoldenLetterHandTutorialDialog,
                               DialogType.GoldenLetterTutorialDialog,
                               DialogType.CrossyTutorialDlg};
        for (int i = 0; i < types.Length; i++)
        {
            string dlgName = GetDlgName(types[i]);
            if (CheckConditon(dlgName, screen.name) && !DialogAlreadyShown(types[i]))
            {
                hasTutorialShow = true;
                break;
            }
        }

        string specialLevelDlgName = GetDlgName(DialogType.SpecialLevelDlg);
        // WillShowSpecialLevel depends only on CheckConditon, so it can be true even when the
        // special level tutorial was already shown.
        if (CheckConditon(specialLevelDlgName, screen.name)) WillShowSpecialLevel = true;
        return hasTutorialShow;
    }

    private bool DialogAlreadyShown(DialogType dlgType)
    {
        // Reads the "shown" flags from the eventrecorder data; types not listed here always count
        // as not shown.
        bool dialogShown = false;
        if (dlgType == DialogType.HintAndShuffleDlg)
        {
            dialogShown = AY_Data.GetBool("eventrecorder", "ShowHintShuffleTutorial", false);
        }
        else if (dlgType == DialogType.GoldenLetterHandTutorialDialog)
        {
            dialogShown = AY_Data.GetBool("eventrecorder", "ShowGoldLetterHandTutorialEnd", false);
        }
        else if (dlgType == DialogType.GoldenLetterTutorialDialog)
        {
            dialogShown = AY_Data.GetBool("eventrecorder", "ShowGoldenLetterTutorial", false);
        }
        else if (dlgType == DialogType.StarTutorialDlg)
        {
            dialogShown = AY_Data.GetBool("eventrecorder", "ShowStarTutorial", false);
        }
        else if (dlgType == DialogType.SpecialLevelDlg)
        {
            dialogShown = AY_Data.GetBool("eventrecorder", "ShowSpecialLevelTutorial", false);
        }
        else if (dlgType == DialogType.CrossyTutorialDlg)
        {
            dialogShown = AY_Data.GetBool("eventrecorder", "ShowCrossyTutorial", false);
        }
        return dialogShown;
    }
    //在关闭对话框的回调 还原层级
    void OnDlgViewClose(int detail)
    {
        // Reverts the hole elements and dash lines of the closing dialog and allows the next
        // ShowDialog.
        string dlgName = GetDlgName(type);
        dlgView.onClose.RemoveListener(OnDlgViewClose);
        RevertAllTrans(dlgView);
        DisableDashLines(dlgView);
        hasPopedDialog = false;
    }


    private string GetDlgName(DialogType type)
    {
        // Types with explicit names here end in "Dialog", which is the form the condDic keys and
        // name checks use.
        string dlgName = string.Empty;

        if (type == DialogType.ExtraWordDlg)
        {
            dlgName = "ExtraWordDialog";
        }
        else if (type == DialogType.StarTutorialDlg)
        {
            dlgName = "StarTutorialDialog";
        }
        else if(type == DialogType.LevelSceneTutorialDlg)
        {
            dlgName = "LevelSceneTutorialDialog";
        }
        else if (type == DialogType.HandTutorialDialog)
        {
            dlgName = "HandTutorialDialog";
        }
        else if (type == DialogType.DailyRewardDlg)
        {
            dlgName = "DailyRewardDialog";
        }
        else if (type == DialogType.ExtraProgressDlg)
        {
            dlgName = "ExtraProgressDialog";
        }
        else if(type == DialogType.CrossyTutorialDlg)
        {
            dlgName = "CrossyTutorialDialog";
        }
        else
        {
            dlgName = type.ToString();
        }

        return dlgName as string;
    }
	
	/// <summary>
	/// 	读取tutorial 3角形提示 参数， 初始化Condition 字典
	/// </summary>
	public void InitConditionInfos()
	{
		
		// Must run before any condition or hole lookup. Each row is keyed by its dlgView, and a
		// repeated dlgView, including one from a second call, makes Dictionary.Add throw.
		AY_Data.AddResourceCategory(TUTOR_COND_INFO, "Data/"+TUTOR_COND_INFO);
		
		JSONNode node = AY_Data.GetJsonNode(TUTOR_COND_INFO);
		
		foreach (JSONNode row in node.Childs) {
			ConditionInfo condInfo = new ConditionInfo();
			condInfo.dlgView = (string)row["dlgView"];
			condInfo.fromView = (string)row["fromView"];
			condInfo.level = row["level"].AsInt;
			condInfo.mode = (string)row["mode"];
			condInfo.holeInfos = ParseHoleInfo(row["Holes"]);
			
			condDic.Add(condInfo.dlgView, condInfo);
		}
	}
	
	/// <summary>
	/// 解析3角形洞的参数
	///<para>洞的Key是从1开始的序号。</para>
	/// </summary>
	/// <param name="node">Node.</param>
	private List<HoleInfo> ParseHoleInfo(JSONNode node)
	{
		if (node == null)
			return null;
		
		int num = node.Count;
		
		List<HoleInfo> infoList = new List<HoleInfo>();
		for (int i = 0; i < num; i++)  //注意这里的Key是从1开始的
		{
			HoleInfo info = new HoleInfo();
			
			JSONNode holeNode = node[(i+1).ToString()];
			
			info.path = (string)holeNode["path"];
			
			string seqStr = (string)holeNode["sequence"];
            string[] seqArr = seqStr.Split(',');
            int count = seqArr.Length;
            info.sequence = new int[count];

            for (int j = 0; j < count; j++)
            {
                info.sequence[j] = int.Parse(seqArr[j]);
            }
            
            info.type = GetHoleType((string)holeNode["type"]);
			
			string[] sizeArr = holeNode["size"].Value.Split(new Char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
			info.size = new Vector2(int.Parse(sizeArr[0]), int.Parse(sizeArr[1]));
			
			infoList.Add(info);
		}
		
		return infoList;
	}
	
	/// <summary>
	/// <para>将Hole的的类型对应到枚举类型上面</para>  
	/// </summary>
	/// <returns>The hole type.</returns>
	/// <param name="type">Type.</param>
	private HoleType GetHoleType(string type)
	{
		// Any string other than "Rect" or "Round", null included, becomes RoundRect.
		if (type == "Rect")
			return HoleType.Rect;
		else if (type == "Round")
			return HoleType.Round;
		else
			return HoleType.RoundRect;
	}
	
	/// <summary>
	/// 根据弹出的是哪个教程对话框获取一些教程参数。
	/// </summary>
	/// <returns>The condition info.</returns>
	/// <param name="dlgViewName">Dlg view name.</param>
	public ConditionInfo GetConditionInfo(string dlgViewName)
	{
		// Returns null for an unknown dialog; CheckConditon handles that, but the hole methods do
		// not.
		if (condDic.ContainsKey(dlgViewName))
		{
			return condDic[dlgViewName];
		}
		
		return null;
	}

    /// <summary>
    /// 判断对应条件下的对话框是否可以弹出。
    /// </summary>
    /// <param name="dlgViewName">要弹出的对话框名</param>
    /// <param name="fromViewName">要现在的Screen </param>
    /// <returns></returns>
    private bool CheckConditon(string dlgViewName, string fromViewName)
    {
        bool condOk = false;

        ConditionInfo condInfo = GetConditionInfo(dlgViewName);
        if (condInfo != null)
        {
            int level = 0;
            level = player.SelectedLevel;
            string mode = GameApp.Mode.ToString();

            if (string.IsNullOrEmpty(condInfo.fromView) || condInfo.fromView == fromViewName)
            {
                if (condInfo.level == level || condInfo.level <= 0)
                {
                    if (string.IsNullOrEmpty(condInfo.mode) || condInfo.mode == mode)
                        condOk = true;
                }
            }

            // The star tutorial ignores the base test and needs a star word plus Normal or Crossy
            // mode.
            if (dlgViewName == "StarTutorialDialog")
            {
                if (HasAndSetStarWordPath(condInfo))
                {
                    if (GameMode.Normal.ToString() == mode || mode == GameMode.Crossy.ToString())
                    {
                        condOk = true;
                    }
                    else
                    {
                        condOk = false;
                    }
                }
                else
                {
                    condOk = false;
                }
            }

            // The golden letter tutorial also ignores the base test: it needs a golden letter and
            // a selected level at or above the configured one.
            if(dlgViewName == "GoldenLetterTutorialDialog")
            {
                if(HasGoldLetter() && (level >= condInfo.level))
                {
                    condOk = true;
                }
                else
                {
                    condOk = false;
                }
            }

            // The golden letter hand tutorial needs both a golden letter and a passed base test.
            if(dlgViewName == "GoldenLetterHandTutorialDialog")
            {
                if (HasGoldLetter() && condOk)
                {
                    condOk = true;
                }
                else
                {
                    condOk = false;
                }
            }

            // Any dialog fails when the selected level is not the top level reached; e.g. with
            // configured level 5, selecting 5 passes when the top level is 5 but fails when it is
            // 7.
            if (player.SelectedLevel != player.TopLevel)
            {
                condOk = false;
            }
            // The level scene tutorial fails once a user name is stored. The Crossy tutorial check
            // comes after the top-level rule, so it can pass on a replayed level when the mode
            // matches and the level is high enough.
            if(dlgViewName=="LevelSceneTutorialDialog")
            {
                string userName = AY_Data.GetString("taskrecorder", "UserName", string.Empty);
                if (!string.IsNullOrEmpty(userName))
                {
                    condOk = false;
                }
            }
            else if(dlgViewName=="CrossyTutorialDialog")
            {
                if ( condInfo.mode == mode && level >= condInfo.level)
                    condOk = true;
            }
        }
        return condOk;
    }

	
	/// <summary>
	/// Overwrites every hole path in the stored ConditionInfo with the star word path from the
	/// CoreController. Later hole lookups for this dialog then target that word until another check
	/// changes it.
	/// </summary>
	private bool HasAndSetStarWordPath(ConditionInfo condInfo)
	{
		bool hasStarWord = false;
		
		string path = string.Empty;
		CoreController core = FindObjectOfType<CoreController>();
		if (core.CanGetStarWord(out path))
        {
            foreach (var info in condInfo.holeInfos)
			{
				info.path = path;
			}
			hasStarWord = true;
		}
		
		return hasStarWord;
	}

    /// <summary>
    /// Asks the CoreController found in the scene whether the current level has a golden letter.
    /// </summary>
    private bool HasGoldLetter()
    {
        CoreController core = FindObjectOfType<CoreController>();
        return core.HasGoldLetter();
    }
	
}
