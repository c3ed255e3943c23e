/*
 * Shows the player's current pack board, with a localized pack title and pack icon chosen from the
 * number of packs unlocked at the player's top level, plus a name line read from saved data.
 * UpdateBoard runs on Start and is public, so it can run again. The serialized flags can step the
 * level back by one, shift the icon index, or force icon 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardDisplay : MonoBehaviour
{
    [SerializeField]
    public bool IsOnLevelUp;

    [SerializeField]
    private bool preBoardImg;

    [SerializeField]
    private Image boardImg;
    [SerializeField]
    private Text m_TopBoardNameText;
    [SerializeField]
    private Text m_UserNameText;

    [SerializeField]
    private bool showWelComeDlg;
    private LevelMgr levelMgr{
        get{
            return GameApp.levelMgr;
        }
    }
    private Player player{
        get{
            return GameApp.player;
        }
    }

    private void Start()
    {
        UpdateBoard();
    }

    public void UpdateBoard()
    {
        int level = player.TopLevel;
        if(IsOnLevelUp)
        {
            level = player.TopLevel - 1;
        }
        // Zero-based pack index. Titles wrap with modulo, so num 5 with 4 titles picks title 1.
        int num = levelMgr.GetPackSizeUnlocked(level) - 1;
        string[] topBoardNames = AY_Localization.GetViewText("PackScreen", "PackBoardItemTitle").Split('>');
        string packTitle = topBoardNames[num % topBoardNames.Length];

        // Icon indices are one-based, so pack num uses icon num+1. With preBoardImg set, the icon
        // index is num instead.
        int nIconIndex = (num + 1);
        if(preBoardImg)
        {
            nIconIndex--;
        }


        if (m_TopBoardNameText != null)
            m_TopBoardNameText.text = packTitle;

        UpdateNameText();
        Sprite icon = ResourcesManager.Instance.LoadPackIcon(nIconIndex, 2);
        #region Welcome part
        if(showWelComeDlg)
        {
            icon = ResourcesManager.Instance.LoadPackIcon(0, 2);
        }
        #endregion

        if(boardImg!=null)boardImg.sprite = icon;
    }

    private void UpdateNameText()
    {
        string name = RalbeVex.Public.AY_Data.GetString("taskrecorder", "UserName", string.Empty);
        ChangeNameText(name);
    }

    private void ChangeNameText(string name)
    {
        if(m_UserNameText == null) return;
        if (string.IsNullOrEmpty(name))
        {
            // An empty or missing saved name falls back to the generic greeting.
            m_UserNameText.text = "-Welcome-";
        }
        else
        {
            m_UserNameText.text = string.Format("-{0}'s-" ,name);
        }
    }
}
