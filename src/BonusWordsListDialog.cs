/*
 * Lists the bonus words passed in as a List<string> in a grid whose rows each hold two words.
 * OnLoad takes the list and sorts it, or shows the info object instead when the list is empty.
 * OnEnterBegin then fills the grid, and scrolling is turned on only after the enter transition
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class BonusWordsListDialog : AY_DialogView
{
    [SerializeField]
    AY_GridView m_WordGridView;
    [SerializeField]
    GameObject infoObj;

    List<string> bonusWords= new List<string>();

    public override void OnInit ()
    {
        base.OnInit ();
        m_WordGridView.Init ();
    }

    public override void OnLoad (object args)
    {
        base.OnLoad (args);

        m_WordGridView.autoItemEnterAnim = false;
        if (args != null)
        {
            bonusWords = args as List<string>;
        }

        if (bonusWords.Count > 0)
        {
            SortWords();
            infoObj.SetActive(false);
        }else
        {
            infoObj.SetActive(true);
        }
    }

    public override void OnEnterBegin ()
    {
        base.OnEnterBegin ();
        InitWordGridView ();
    }

    public override void OnEnterEnd ()
    {
        base.OnEnterEnd ();

        m_WordGridView.scrollEnabled = true;

    }

    void  InitWordGridView ()
    {

        // Words fill the two columns top to bottom rather than in pairs. With 5 words, lineCount
        // is 3 and the rows hold words (0,3), (1,4) and (2, empty).
        int lineCount = Mathf.CeilToInt (bonusWords.Count * 0.5f);
        for (int i = 0; i < lineCount; i++)
        {
            Hashtable ht = new Hashtable ();
            ht["word1"] = bonusWords[i];
            
            if(i+lineCount<=(bonusWords.Count - 1))
            {
                ht["word2"] = bonusWords[i+lineCount];
            }else
            {
                ht["word2"] = string.Empty;

            }
            // Both words reach the row item through the hashtable. The first word is also passed
            // directly, with no sprite.
            m_WordGridView.AddItem (bonusWords[i], (Sprite)null, null, true, ht);

        }

    }

    /// <summary>
    /// Orders words by length, then by first character, then by second. Later characters are not
    /// compared, so equal-length words that share their first two letters keep their order.
    /// Characters compare by char code, so uppercase sorts before lowercase.
    /// </summary>
    void SortWords()
    {
        //bubble sort
        for (int m = 0; m < bonusWords.Count - 1; m++)
        {
            for (int n = 0; n < bonusWords.Count - 1 - m; n++)
            {
                string ppp ="";
                bool bb = false;
                if(bonusWords[n].Length>bonusWords[n+1].Length)
                {
                    bb = true;
                }else if(bonusWords[n].Length==bonusWords[n+1].Length)
                {
                    //same length, sorting by alphabet
                    if(bonusWords[n][0]>bonusWords[n+1][0])
                    {
                        bb = true;
                    }else if(bonusWords[n][0]==bonusWords[n+1][0])
                    {
                        if(bonusWords[n][1]>bonusWords[n+1][1])
                        {
                            bb = true;
                        }
                    
                    }
                }
                if(bb)
                {
                    ppp = bonusWords[n + 1];
                    bonusWords[n + 1] = bonusWords[n];
                    bonusWords[n] = ppp; 

                }

            }
        }
    }
}
