/*
 * Declares a contract exposing one read-only GameObject, destElement, for implementers to supply.
 */
using UnityEngine;

public interface CollectionMoveDestElement
{
    GameObject destElement { get; }
}
