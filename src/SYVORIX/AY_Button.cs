using UnityEngine.UI;

namespace SYVORIX
{
    /// <summary>
    /// A button whose click the view holding it passes to the handler named after it: a click on
    /// "btn_Shop" calls OnBtnShopClick (see AY_UIView).
    /// </summary>
    public class AY_Button : Button
    {
    }
}
