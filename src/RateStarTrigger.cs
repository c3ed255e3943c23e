/*
 * Turns pointer enter, down and up on this object into UnityEvent<string> calls that pass the
 * GameObject's name, so a listener shared by several stars can tell which one was touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RateStarTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,IPointerEnterHandler {

    public StarTrigger onEnter = new StarTrigger();
    public StarTrigger onDown = new StarTrigger();
    public StarTrigger onUp = new StarTrigger();

    public void OnPointerEnter(PointerEventData eventData) {
        onEnter.Invoke(name);
    }
    public void OnPointerDown(PointerEventData eventData) {
        onDown.Invoke(name);
    }
    public void OnPointerUp(PointerEventData eventData) {
        onUp.Invoke(name);
    }

    public class StarTrigger : UnityEvent<string> { }
} 
