/*
 * Empty subclass that gives character buttons their own P_ObjectPool type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharButtonPool : P_ObjectPool
{

}
