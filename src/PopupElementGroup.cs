using UnityEngine;

/// <summary>
/// The coin counter parts of a screen that the coin animation raises above dialogs and flies
/// coins to: the shop button, its coin icon, the count text and the plus sign.
/// </summary>
public class PopupElementGroup : MonoBehaviour
{
    public GameObject btn;
    public GameObject coin;
    public GameObject hintText;
    public GameObject plusSigh;
}
