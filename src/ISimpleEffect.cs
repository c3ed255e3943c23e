/*
 * Abstract component base whose subclasses implement Init, StartEffect and StopEffect.
 */
using UnityEngine;

public abstract class ISimpleEffect : MonoBehaviour{
    public abstract void Init();
    public abstract void StartEffect();
    public abstract void StopEffect();
}
