/*
 * Plain holders that pair a name and a sort key with a callback, one for callbacks taking a value
 * of type T and one taking none; they run nothing themselves.
 */
using System;
using UnityEngine;
using RalbeVex.Public;
using UnityEngine.UI;

namespace RalbeVex.Private{
    public class AY_HelperAction<T> {
    	public string actionName;
    	public Action<T> action;
    	/// <summary>
    	/// Stored as given; nothing in these classes sorts by it or checks its range.
    	/// </summary>
    	public int sortingOrder;

    	public AY_HelperAction(string _actionName, Action<T> _action, int _sortingOrder){
    		actionName = _actionName;
    		action = _action;
    		sortingOrder = _sortingOrder;
    	}
    }

    public class AY_HelperAction {
    	public string actionName;
    	public Action action;
    	public int sortingOrder;

    	public AY_HelperAction(string _actionName, Action _action, int _sortingOrder){
    		actionName = _actionName;
    		action = _action;
    		sortingOrder = _sortingOrder;
    	}
    }
}
