/*
 * Groups the packs sharing one board value.
 */
using UnityEngine;

public class PackSizeInfo {
  public int value = 1;
  public PackInfo[] packs = new PackInfo[0];
}
