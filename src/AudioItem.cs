using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One dropdown row listing the non-banned variants of a single sound.
/// </summary>
public class AudioItem : MonoBehaviour
{
    [SerializeField]
    private Dropdown m_Dropdown;

    [SerializeField]
    private Text m_DisplayText;

    public int curSelect
    {
        get { return m_curSelect; }
        set { m_curSelect = value; }
    }
	
    /// <summary>
    /// Throws NullReferenceException if no displayed detail has this idx.
    /// </summary>
    public int GetRealIdxInCountList(int idx)
	{
		var detail = displayDetailList.Find(info => { return info.idx == idx; });
        return detail.idxInCountList;
	}

    public AudioDetailInfo GetDetailInfo(int idx)
    {
		var detail = displayDetailList.Find(info => { return info.idx == idx; });
        return detail;
    }

	public class AudioDetailInfo 
	{
        public string displayName;
		public int idx;
		public int idxInCountList;
		public int count;
		public bool display;
	}
    private AudioHelper.AudioInfo m_audioInfo;

	private int m_curSelect;

	private List<AudioDetailInfo> displayDetailList = new List<AudioDetailInfo>();
	private List<string> displayNameList = new List<string>();

	public AudioHelper.AudioInfo audioInfo { get { return m_audioInfo; } set { m_audioInfo = value; } }

    [Serializable]
    public class AudioItemEvent : UnityEvent<AudioItem, int>
    {}

    [SerializeField]
    public AudioItemEvent onValueChanged = new AudioItemEvent();

    public void Init(AudioHelper.AudioInfo audioInfo, UnityAction<AudioItem, int> onValueChanged)
	{
        this.audioInfo = audioInfo;
        SetText(audioInfo.displayName);
        SetData(onValueChanged);
	}

	public void SetText(string name)
	{
		m_DisplayText.text = name;
	}

	/// <summary>
	/// Listeners are added rather than replaced, so calling this twice doubles every callback and
	/// appends the options a second time.
	/// </summary>
	public void SetData(UnityAction<AudioItem, int> onValueChanged)
	{
        m_Dropdown.onValueChanged.AddListener(onDropDownValueChanged);
        this.onValueChanged.AddListener(onValueChanged);
		var countList = audioInfo.countList;
		displayDetailList.Clear();
		displayNameList.Clear();
		int curIdx = 0;
		for(int i = 0; i < countList.Count; i++)
		{
			var detail = new AudioDetailInfo();
			string count = (i + 1).ToString();
			detail.displayName = count;
			detail.count = int.Parse(countList[i]);
			// Variant numbers are one-based strings that match banList entries; banned variants
			// keep idxInCountList but receive no dropdown idx, so they default to 0.
			if(audioInfo.banList.IndexOf(count) < 0)
			{
				detail.display = true;
				detail.idx = curIdx++;
				detail.idxInCountList = i;
				displayNameList.Add(detail.displayName);
			}
			else 
			{
				detail.display = false;
				detail.idxInCountList = i;
			}
			displayDetailList.Add(detail);
		}	

		m_Dropdown.AddOptions(displayNameList);
		// The saved value is a dropdown position, not a variant index. Invoking afterwards applies
		// it even when the dropdown value did not change and so fired no event.
		curSelect = AudioHelper.GetAudioSelect(audioInfo.name);
		m_Dropdown.value = curSelect;
		onValueChanged.Invoke(this, curSelect);
	}

	private void onDropDownValueChanged(int detail)
	{
		onValueChanged.Invoke(this, detail);
	}
}
