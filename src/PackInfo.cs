/*
 * Plain record of one pack as LevelMgr.Init fills it: titles, score, board, size and inclusive
 * level range.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackInfo {
  public string title;
  public string desc;
  public int score;
  public Dictionary<string, string> specTitles = new Dictionary<string, string>();
  public int levelBegin = 1;
  public int levelEnd = 1;
  public int board = 1;
  public Vector2 size = Vector2.one;

  /// <summary>
  /// Inclusive count, e.g. levels 21 to 40 give 20.
  /// </summary>
  public int levelCount {
    get { return levelEnd - levelBegin + 1; }
  }
}
