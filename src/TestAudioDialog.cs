/*
 * A test dialog lists every non-banned sound key from AudioHelper as an AudioItem and lets the
 * user choose a variant for each. A choice is converted to a real variant index and stored in the
 * AudioInfo shared with AudioHelper. Music keys are then replayed, and the choice is saved as that
 * key's selection. Toggles write test flags on GameApp.player and public static fields. The hint
 * sound plays after the dialog finishes closing if its toggle is on.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TestAudioDialog : AY_DialogView
{
	[SerializeField]
	private GameObject m_Prefab;

	[SerializeField]
	private GameObject m_Container;

	public Toggle ShowPackToggle;
	public Toggle ShowCmplToggle;
	public Toggle OneKeyToggle;
	public Toggle GetHintToggle;
	public Toggle SettingToggle;

	public GameObject settingGroup;

	public static bool isShowPackAudio = false;
	public static bool isShowCmplAudio = false;
	public static bool isShowGetHintAudio = false;

	void OnBtnExtraWordClick()
	{
		AudioHelper.PlaySound("Hidden");
	}

	/// <summary>
	/// Each toggle's isOn is set before AddListener, so the initial assignment does not fire its
	/// handler.
	/// </summary>
	public override void OnInit()
	{
		base.OnInit();
		Init();

		ShowPackToggle.isOn = GameApp.player._win_main_panel_test;
		ShowPackToggle.onValueChanged.AddListener(OnToggleShowPackChange);

		ShowCmplToggle.isOn = GameApp.player._win_all_panel_test;
		ShowCmplToggle.onValueChanged.AddListener(OnToggleShowCmplChange);

		OneKeyToggle.isOn = GameApp.player._onekey_test;
		OneKeyToggle.onValueChanged.AddListener(OnToggleOneKeyChange);

		GetHintToggle.isOn = isShowGetHintAudio;
		GetHintToggle.onValueChanged.AddListener(OnToggleGetHintChange);

		SettingToggle.isOn = false;
		SettingToggle.onValueChanged.AddListener(OnToggleSettingChange);

	}
	/// <summary>
	/// detail is the item's position among allowed variants. GetRealIdx turns it into the
	/// zero-based index that AudioHelper reads when resolving names.
	/// </summary>
	private void OnValueChange(AudioItem item, int detail)
	{
		Debug.Log("idx = " + detail);
		var info = item.GetDetailInfo(detail);
		if(info != null)
		{
			Debug.Log(item.name + "===> countIdx: " + info.idxInCountList+  "count:" + info.count);
		}

		var audioInfo = item.audioInfo;
		
		if(audioInfo.type == AudioHelper.AudioType.Multi)
		{
			audioInfo.selectIdx = AudioHelper.GetRealIdx(audioInfo, detail);
		}
		else
		{
			audioInfo.selectIdx = AudioHelper.GetRealIdx(audioInfo, detail);
		}

		// Keys containing "Music" restart the music at once with the new variant.
		// PlayResMusicFadein skips the restart if the resolved name is unchanged.
		if(item.audioInfo.name.Contains("Music"))
		{
			AudioHelper.PlayResMusicFadein(item.audioInfo.name);
		}

		// For the Multi click and correct-word keys, the chosen variant's countList value goes to
		// the current PlayScreen. int.Parse throws on a non-numeric entry.
		if(info != null && audioInfo.type == AudioHelper.AudioType.Multi)
		{
			if(audioInfo.name == "OnClickCB")
			{
				SetAudioClickCount(int.Parse(audioInfo.countList[info.idxInCountList]));
			}
			else if(audioInfo.name == "OnCBToHP")
			{
				SetAudioWordRightCount(int.Parse(audioInfo.countList[info.idxInCountList]));
			}
		}

		// The UI position detail is saved here, not the converted index.
		AudioHelper.SaveAudioSelect(audioInfo.name, detail);
	}

	private void SetAudioClickCount(int count)
	{
		// Does nothing when no PlayScreen exists in the scene.
		var playScreen = FindObjectOfType<PlayScreen>();
		if(playScreen == null)
		{
			return;
		}

		playScreen.CharClickAudioCount = count;
	}

	private void SetAudioWordRightCount(int count)
	{
		var playScreen = FindObjectOfType<PlayScreen>();
		if(playScreen == null)
		{
			return;
		}

		playScreen.WordRightAudioCount = count;
	}

	private void Init()
	{
		AudioHelper.Init();
        var keyList = AudioHelper.GetAllKeys();
        for (int i = 0; i < keyList.Count; ++i)
		{
			var info = AudioHelper.GetAudioInfo(keyList[i]);
			if(info.isBanned)
			{
				continue;
			}

			// Each item sits in its own RectTransform holder under the container; both the holder
			// and the item are named after the key.
			var content = new GameObject();
			content.AddComponent<RectTransform>();
			content.transform.SetParent(m_Container.transform);
			content.transform.localScale = Vector3.one;
            GameObject o = Object.Instantiate(m_Prefab);
            AudioItem item = o.GetComponent<AudioItem>();
            item.Init(info, OnValueChange);
            item.name = info.name;
			content.name = info.name;
			item.transform.SetParent(content.transform);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
		}
	}

	public override void OnExitEnd()
	{
		base.OnExitEnd();
		// The static flag keeps the choice across dialog instances, so the sound plays only after
		// the exit completes.
		if(isShowGetHintAudio)
		{
			AudioHelper.PlayLongSound("Gethints");
		}
	}

	private void OnToggleShowCmplChange(bool value)
	{
		GameApp.player._win_all_panel_test = value;
	}

	private void OnToggleShowPackChange(bool value)
	{
		GameApp.player._win_main_panel_test = value;
		isShowPackAudio = value;
	}

	private void OnToggleOneKeyChange(bool value)
	{
		GameApp.player._onekey_test = value;
		isShowCmplAudio = value;
	}

	private void OnToggleGetHintChange(bool value)
	{
		isShowGetHintAudio = value;
	}

	private void OnToggleSettingChange(bool value)
	{
		Debug.Log(value);
	}
}
