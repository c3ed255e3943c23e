/*
 * Wraps the UI Text for one thumbnail character. The char overload also hides the cell for
 * LevelInfo's hold and null characters, while the string overload only sets text and font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThumbnailCharItem : MonoBehaviour {

    [SerializeField] Text m_CharText;
    Vector2 _preferredSize = Vector2.one;

    public float preferredWidth {
        get {
            return _preferredSize.x;
        }
    }

    public float preferredHeight {
        get {
            return _preferredSize.y;
        }
    }

    public void SetPreferredSize(Vector2 value) {
        _preferredSize = value;
    }
    public void SetFontSize(int value) {
        m_CharText.fontSize = value;
    }
    public void SetText(string t) {
        m_CharText.text = t;
    }
    public void SetText(char t) {
        m_CharText.text = t.ToString();
        // A hidden cell is skipped when rendering, so empty slots leave gaps in the grid.
        if (t==LevelInfo.HOLD_CHAR || t == LevelInfo.NULL_CHAR) {
            this.gameObject.SetActive(false);
        } else {
            this.gameObject.SetActive(true);
        }
    }
}
