/*
 * Translates card type labels into sprite names and pulls out the text between two markers; both
 * methods keep no state, and Awake publishes the component as CardManager.instance.
 */
using Kakera;
using System;
using UnityEngine;
using Vexe.Runtime.Types;


public class CardManager : MonoBehaviour
{
    public static CardManager instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and an unlisted type comes back unchanged. "Pro",
    /// "Hero" and "POTM" map to themselves, and "TOTKS" reuses the "goldrarecard" sprite of "Gold".
    /// </summary>
    public string SpriteName(string Card_Type)
    {
        if (Card_Type.Equals("Gold"))
        {
            Card_Type = "goldrarecard";
        }
        else if (Card_Type.Equals("Silver"))
        {
            Card_Type = "silverrarecard";
        }
        else if (Card_Type.Equals("Icon"))
        {
            Card_Type = "iconcard";
        }
        else if (Card_Type.Equals("Gold Inform"))
        {
            Card_Type = "informgoldcard";
        }
        else if (Card_Type.Equals("TOTKS"))
        {
            Card_Type = "goldrarecard";
        }
        else if (Card_Type.Equals("MOTM"))
        {
            Card_Type = "motwcard";
        }
        else if (Card_Type.Equals("OTW"))
        {
            Card_Type = "otwcard";
        }
        else if (Card_Type.Equals("SBC"))
        {
            Card_Type = "sbccard";
        }
        else if (Card_Type.Equals("Pro"))
        {
            Card_Type = "Pro";
        }
        else if (Card_Type.Equals("Hero"))
        {
            Card_Type = "Hero";
        } else if (Card_Type.Equals("Gold Unrare"))
        {
            Card_Type = "goldunrare";
        } else if(Card_Type.Equals("POTM"))
        {
            Card_Type = "POTM";
        }
        return Card_Type;
    }

    /// <summary>
    /// Returns the text after the first strStart up to the next strEnd. For example, source "a[b]c"
    /// with "[" and "]" gives Start = 1 + 1 = 2 and End = 3, so the result is "b". If either marker
    /// is missing, the result is an empty string.
    /// </summary>
    public static string getBetween(string strSource, string strStart, string strEnd)
    {
        if (strSource.Contains(strStart) && strSource.Contains(strEnd))
        {
            int Start = strSource.IndexOf(strStart, 0) + strStart.Length;
            // If strEnd appears only before strStart, End is -1 and the result is empty.
            int End = strSource.IndexOf(strEnd, Start);
            if (End < 0) return "";
            return strSource.Substring(Start, End - Start);
        }
        return "";
    }
}
