/*
 * MonoBehaviour base that keeps one untyped data object, set through the overridable SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigatorView : MonoBehaviour {

  private object _data;

  public object data {
    get { return _data; }
  }

  public virtual void SetData(object value) {
    _data = value;
  }
}
