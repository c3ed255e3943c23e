/*
 * Receives pointer click, down, up, enter and exit events from the Unity EventSystem and calls
 * every callback registered for that event kind. Callbacks are added with Add, whose generic
 * overloads bind one or two arguments through P_Aciton, so each entry stores a plain Action with
 * its P_EventType. Entries are kept in one list and fired in registration order, and adding the
 * same method twice makes it fire twice.
 */
using System;
using System.Collections.Generic;
using SYVORIX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum P_EventType {
	OnClick,
	OnUp,
	OnDown,
	OnEnter,
	OnExit
}

public class P_BasicEventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
	public void OnPointerClick(PointerEventData eventData) {
		Execute(P_EventType.OnClick);
    }

	public void OnPointerDown(PointerEventData eventData) {
		Execute(P_EventType.OnDown);
    }

	public void OnPointerEnter(PointerEventData eventData) {
		Execute(P_EventType.OnEnter);
    }

	public void OnPointerExit(PointerEventData eventData) {
		Execute(P_EventType.OnExit);
    }

	public void OnPointerUp(PointerEventData eventData) {
		Execute(P_EventType.OnUp);
	}

	//Each kind of event has many listeners
	[HideInInspector] public List<EventEntrance> delegates = new List<EventEntrance>();

	//Invokes all listeners registered for the given event type
	private void Execute(P_EventType id) {
        // The count is read once, so entries added by a callback during this pass are not run
        // until the next event.
        for (int i = 0, imax = delegates.Count; i < imax; ++i) {
            EventEntrance temp = delegates[i];
            // Entries with a null Callback are skipped rather than invoked.
            if (temp.TypeID == id && temp.Callback != null) {
                temp.Callback();
            }
        }
    }

    #region Add func
    public void Add(Action method, P_EventType type)
    {
        P_Aciton model = new P_Aciton(method);
        EventEntrance eventEntrance = new EventEntrance(model.Method, type);
        delegates.Add(eventEntrance);
    }

    /// <summary>
    /// paraT is captured here at registration, not when the event fires.
    /// </summary>
    public void Add<T>(Action<T> method, T paraT, P_EventType type)
    {
        P_Aciton<T> model = new P_Aciton<T>(method, paraT);
        EventEntrance eventEntrance = new EventEntrance(model.Method, type);
        delegates.Add(eventEntrance);
    }

    public void Add<T, V>(Action<T, V> method, T paraT, V paraV, P_EventType type)
    {
        P_Aciton<T, V> model = new P_Aciton<T, V>(method, paraT, paraV);
        EventEntrance eventEntrance = new EventEntrance(model.Method, type);
        delegates.Add(eventEntrance);
    }


    #endregion

    public class EventEntrance
	{
		public EventEntrance(System.Action method, P_EventType type) {
            Callback = method;
            TypeID = type;
        }

		public System.Action Callback;
		public P_EventType TypeID;
	}
}
