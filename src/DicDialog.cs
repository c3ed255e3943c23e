/*
 * Dictionary popup for a level's words. The load argument gives two word lists: the first is shown
 * as answer items and the second as extra items, and all of them are preloaded through
 * AY_Dictionary. Entering fills the answer grid at once and the extra grid after a short delay,
 * and both grids share the same press and click handlers. Clicking an item opens an explanation
 * bubble beside it, placed from the grid's scroll offset, and AY_Dictionary.QueryWord then fills
 * it asynchronously with definitions or an error panel. Pressing an item or switching tabs after
 * entering hides the bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using SYVORIX;

public class DicDialog : AY_DialogView {

    public AY_Toggle m_AnswerToggle;
    public AY_ToggleGroup m_CurToggleGroup;

    //正确答案单词列表
    private List<List<string>> levelWords = new List<List<string>>();

    public AY_GridView m_AnswerGridView;
    public AY_GridView m_ExtraGridView;

    public GameObject m_ExplainDia;
    public GameObject m_DefinitionView;
    public GameObject m_InternetError;
    public GameObject m_LoadImg;
    public Image m_ExplainImg;
    public Sprite m_ExplainUpSpr;
    public Sprite m_ExplainDownSpr;
    public Text m_ExplainText;
    //字典item 的高度
    public float m_DicItemHight;
    /// <summary>
    /// Item height plus this spacing makes one row pitch in SetExplainDiaPosition, where
    /// m_TogleBtnHitht is added to the bubble offset and m_ExplainPosX is its fixed x.
    /// </summary>
    public float m_DicItemSpace;
    public float m_TogleBtnHitht;
    public float m_ExplainPosX;
    public float m_m_ExplainDiaDeviation;//解释窗位置偏移

    public override void OnInit() {
        base.OnInit();
        m_AnswerGridView.Init();
        m_ExtraGridView.Init();
    }

    public override void OnLoad(object args) {
        base.OnLoad(args);
        FitAdBanner(true);
        m_AnswerGridView.autoItemEnterAnim = false;
        // Index 0 must hold the answer words and index 1 the extra words, because later methods
        // read both without checks; a null or wrong-typed argument leaves levelWords null, and
        // PreloadWords then throws.
        levelWords = args as List<List<string>>;
        PreloadWords();
    }

    //预加载在字典里将要显示的单词
    private void PreloadWords() {
        // Answers are copied first and extras after them: with 3 answers and 2 extras the array
        // has length 5, and the extras land at 3 and 4.
        string[] Words = new string[levelWords[0].Count + levelWords[1].Count];
        for (int i = 0; i < levelWords[0].Count; i++) {
            Words[i] = levelWords[0][i];
        }
        for (int j = 0; j < levelWords[1].Count; j++) {
            Words[levelWords[0].Count + j] = levelWords[1][j];
        }
        AY_Dictionary.PreloadWords(Words);
    }

    private IEnumerator SetExtraGrid() {
        // The extra grid is filled 0.1 seconds after the answer grid, with autoItemEnterAnim
        // turned off before any item is added.
        yield return new WaitForSeconds(0.1f);
        m_ExtraGridView.autoItemEnterAnim = false;
        InitExtraGridView();
    }

    public override void OnEnterBegin() {
        base.OnEnterBegin();
        
        InitAnswerGridView();

        // When there are no extra words, no coroutine runs, so the extra grid gets no items and no
        // listeners.
        if (levelWords[1].Count > 0) {
            StartCoroutine(SetExtraGrid());
        }
    }

    public override void OnEnterEnd() {
        base.OnEnterEnd();
        //由于会触发turn animation
        m_AnswerGridView.scrollEnabled = true;
        m_ExtraGridView.scrollEnabled = true;
        //切换obtained单词的tab的时候隐藏解释窗
        m_CurToggleGroup.onValueChanged.AddListener(OnToggleSelectChanged);
    }

    public override void OnUnload() {
        base.OnUnload();
        //返回关卡页面，回收无用小UI
        m_AnswerGridView.onItemPointerClick.RemoveListener(OnGridItemClick);
        m_AnswerGridView.onItemPointerDown.RemoveListener(OnGridItemDown);

        m_ExtraGridView.onItemPointerClick.RemoveListener(OnGridItemClick);
        m_ExtraGridView.onItemPointerDown.RemoveListener(OnGridItemDown);
    }

    private void InitAnswerGridView() {
        //获取所有答案词汇
        for (int i = 0; i < levelWords[0].Count; i++) {
            // Each item carries its word, its position in its own list and its grid type;
            // OnGridItemClick reads these keys back to place the bubble.
            Hashtable hash = new Hashtable();
            hash["word"] = levelWords[0][i];
            hash["index"] = i;
            hash["type"] = "answer";
            m_AnswerGridView.AddItem(levelWords[0][i], null, null, true, hash);
        }

        // Both grids feed the same two handlers, which tell them apart by the type key.
        m_AnswerGridView.onItemPointerClick.AddListener(OnGridItemClick);
        m_AnswerGridView.onItemPointerDown.AddListener(OnGridItemDown);
    }

    private void InitExtraGridView() {
        for (int i = 0; i < levelWords[1].Count; i++) {
            Hashtable hash = new Hashtable();
            hash["word"] = levelWords[1][i];
            hash["index"] = i;
            hash["type"] = "extra";
            m_ExtraGridView.AddItem(levelWords[1][i], null, null, true, hash);
        }

        m_ExtraGridView.onItemPointerClick.AddListener(OnGridItemClick);
        m_ExtraGridView.onItemPointerDown.AddListener(OnGridItemDown);
    }

    private void OnToggleSelectChanged(int arg0) {
        m_ExplainDia.SetActive(false);
    }

    private void OnGridItemDown(AY_GridView.GridItem item) {
        if (m_ExplainDia.activeInHierarchy) {
            m_ExplainDia.SetActive(false);
        }
    }

    private void OnGridItemClick(AY_GridView.GridItem item) {
        AudioHelper.PlaySound("OnButtonClick");

        // A click while the bubble is open only closes it, so the next click on any item dismisses
        // rather than opens.
        if (m_ExplainDia.activeInHierarchy) {
            m_ExplainDia.SetActive(false);
            return;
        }
        // The bubble opens in a loading state, with the text cleared and the error panel hidden,
        // until the query callback fills it.
        m_ExplainDia.SetActive(true);
        m_LoadImg.SetActive(true);
        m_InternetError.SetActive(false);
        m_ExplainText.text = string.Empty;

        Hashtable hash = item.args as Hashtable;
        string word = hash["word"] as string;
        int index = (int)hash["index"];
        // Index and type choose the grid and row used for placement; the itemY passed below is the
        // absolute local y of the clicked item.
        string type = hash["type"] as string;
        //设置解释窗位置
        SetExplainDiaPosition(type, index, Mathf.Abs(item.gameObject.transform.localPosition.y));
        //查Dictionary api，判断是否获取到解释
        AY_Dictionary.QueryWord(item.caption, (detail) => {
            // Each definition adds its part of speech and a newline, then its text and a blank
            // line, and empty parts are skipped: a noun 'a fruit' gives 'noun\na fruit\n\n'. If no
            // part is non-empty, the text stays null.
            if (detail.queryWordStatus == AY_QueryWordStatus.QuerySucceed) {
                string explainString = null;
                for (int phonetic_i = 0; phonetic_i < detail.queryWordDefinitions.Length; phonetic_i++) {
                    for (int definition_i = 0; definition_i < detail.queryWordDefinitions[phonetic_i].wordDefinitions.Length; definition_i++) {
                        //把词性换行拼起来
                        if (!string.IsNullOrEmpty(detail.queryWordDefinitions[phonetic_i].wordDefinitions[definition_i].partOfSpeech)) {
                            explainString = explainString + detail.queryWordDefinitions[phonetic_i].wordDefinitions[definition_i].partOfSpeech + "\n";
                        }
                        //单词解释
                        if (!string.IsNullOrEmpty(detail.queryWordDefinitions[phonetic_i].wordDefinitions[definition_i].wordDefinition)) {
                            explainString = explainString + detail.queryWordDefinitions[phonetic_i].wordDefinitions[definition_i].wordDefinition + "\n\n";
                        }
                    }
                }
                m_ExplainText.text = explainString;

                ShowExplainDia(item);
            } else if (detail.queryWordStatus == AY_QueryWordStatus.QueryWordEmpty) {
                // An empty result and any other non-success status both show the error panel
                // instead of definitions.
                ShowExplainDia(item, true);
            } else {
                ShowExplainDia(item, true);
            }

            // The loading image is hidden whatever the status.
            m_LoadImg.SetActive(false);
        });
    }

    // 定义窗口显示
    public void ShowExplainDia(AY_GridView.GridItem item, bool internetError = false) {
        // The flag chooses which of the two child panels is visible.
        if (internetError) {
            m_InternetError.SetActive(true);
            m_DefinitionView.SetActive(false);
        }
        else {
            m_InternetError.SetActive(false);
            m_DefinitionView.SetActive(true);

            // The definition scroll content is reset to the top, so each new text starts at its
            // beginning.
            var content = m_DefinitionView.transform.Find("Viewport/Content");
            content.localPosition = Vector3.zero;
        }
    }

    //type：区分answer和extra，index：单词下标，itemY：被点击item的位置
    private void SetExplainDiaPosition(string type, int index, float itemY, bool internetError = false) {
        // The type string picks the answer grid for "answer" and the extra grid for anything else.
        Transform content;
        Vector2 ViewportSize;
        if (type.Equals("answer")) {
            content = m_AnswerGridView.transform.Find("Viewport/Content");
            ViewportSize = m_AnswerGridView.ViewportSize;
        } else {
            content = m_ExtraGridView.transform.Find("Viewport/Content");
            ViewportSize = m_ExtraGridView.ViewportSize;
        }
        Vector3 contentPos = content.localPosition;
        // This is the remainder of the content's scroll y over one row pitch, both cast to int.
        // With height 80 and spacing 20, y 250 gives 50; y 285 gives 85, which falls in the
        // spacing and becomes -20. In C# the remainder keeps the sign of y.
        int contentCheck = (int)contentPos.y % (int)(m_DicItemHight + m_DicItemSpace);
        if (contentCheck >= m_DicItemHight) {
            contentCheck = (int)-m_DicItemSpace;
        }
        // This is the offset of the bubble from the grid top before the up/down adjustment: itemY
        // 300, remainder 50 and toggle height 60 give 310.
        float temPos = itemY - contentCheck + m_TogleBtnHitht;

        if (content != null) {
            // This is the room left below the item inside the viewport; the bubble opens downward
            // only if its height fits in it after subtracting the deviation.
            float restHight = ViewportSize.y - (itemY - contentCheck);//item到viewport规定高度的边界，
            float dialogHight = m_ExplainDia.GetAddComponent<RectTransform>().sizeDelta.y;
            if (dialogHight < restHight - m_m_ExplainDiaDeviation) {
                // Opening below sets the pivot at the top edge, nudges the inner panel down by 4
                // and pushes the offset further by the deviation.
                m_ExplainImg.sprite = m_ExplainUpSpr;
                m_ExplainDia.GetAddComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
                if (internetError) {
                    m_InternetError.GetAddComponent<RectTransform>().anchoredPosition = new Vector3(-3f, -4f, 0);
                } else {
                    m_DefinitionView.GetAddComponent<RectTransform>().anchoredPosition = new Vector3(-3f, -4f, 0);
                }
                temPos += m_m_ExplainDiaDeviation;
            }
            else {
                // Opening above sets the pivot at the bottom edge, nudges the inner panel up by 4
                // and pulls the offset back by half the deviation.
                m_ExplainImg.sprite = m_ExplainDownSpr;
                m_ExplainDia.GetAddComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
                if (internetError) {
                    m_InternetError.GetAddComponent<RectTransform>().anchoredPosition = new Vector3(-3f, 4f, 0);
                } else {
                    m_DefinitionView.GetAddComponent<RectTransform>().anchoredPosition = new Vector3(-3f, 4f, 0);
                }
                temPos -= m_m_ExplainDiaDeviation * 0.5f;   
             }

            // The y is negated because temPos is measured downward from the top.
            m_ExplainDia.GetAddComponent<RectTransform>().anchoredPosition = new Vector3(m_ExplainPosX, -temPos, 0);
        }
    }

    //destroy Prefab
    protected override void OnBtnCloseDialogClick() {
        StartCoroutine(OnClickClose());
    }
    private IEnumerator OnClickClose() {
        // The bubble is hidden only after a 0.15 second wait, and the dialog then closes through
        // NormalClose.
        yield return new WaitForSeconds(0.15f);
        m_ExplainDia.SetActive(false);
        NormalClose();
    }

    private void OnBtnCloseExplainClick() {
        // This returns the bubble to its empty state with the error panel hidden.
        m_ExplainDia.SetActive(false);
        m_InternetError.SetActive(false);
        m_ExplainText.text = string.Empty;
    }
}
