/*
 * Holds lookup and formatting helpers for cards: face and suit text, suit colors, a list shuffle,
 * and short string formatting through StringBuilder. Face indices 0–8 map to A, 6–10, J, Q, K and
 * 9–12 map to 2–5, so a nine-face deck holds only A and 6 through K.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using StringLeakTest;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Extensions
{
    /// <summary>
    /// Indexed by Card.Number; FaceToString throws KeyNotFoundException for a number outside 0–12.
    /// </summary>
    public static Dictionary<int, string> FacesDictionary;

    public static Dictionary<int, string> FacesFullDictionary;

    static Extensions()
    {
        FacesDictionary = new Dictionary<int, string>
        {
            { 0, "A" },
            { 1, "6" },
            { 2, "7" },
            { 3, "8" },
            { 4, "9" },
            { 5, "10" },
            { 6, "J" },
            { 7, "Q" },
            { 8, "K" },
            { 9, "2" },
            { 10, "3" },
            { 11, "4" },
            { 12, "5" }
        };

        FacesFullDictionary = new Dictionary<int, string>
        {
            { 0, "A·C·E" },
            { 1, "S·I·X" },
            { 2, "S·E·V·E·N" },
            { 3, "E·I·G·H·T" },
            { 4, "N·I·N·E" },
            { 5, "T·E·N" },
            { 6, "J·A·C·K" },
            { 7, "Q·U·E·E·N" },
            { 8, "K·I·N·G" },
            { 9, "T·W·O" },
            { 10, "T·H·R·E·E" },
            { 11, "F·O·U·R" },
            { 12, "F·I·V·E" }
        };
    }

    /// <summary>
    /// Each pass moves a random element to the front of newList, then fills its hole with the last
    /// element and drops the tail, so no shifting is needed. The original list is then refilled in
    /// the new order.
    /// </summary>
    public static void Shuffle<T>(this List<T> initial)
    {
        var newList = new List<T>();

        var initialCount = initial.Count;

        for (var i = 0; i != initialCount; i++)
        {
            var rnd = Random.Range(0, initial.Count);

            newList.Insert(0, initial[rnd]);
            initial[rnd] = initial.Last();
            initial.RemoveAt(initial.Count - 1);
        }

        initial.Clear();
        initial.AddRange(newList);
    }

    public static string ConcatStrings(this string format, string s1)
    {
        // Builds the result in a small StringBuilder through ConcatFormat from the StringLeakTest
        // namespace.
        var builder = new StringBuilder(10);

        builder.ConcatFormat(format, s1);

        return builder.ToString();
    }

    public static string ConcatStrings(this string format, string s1, string s2)
    {
        var builder = new StringBuilder(10);

        builder.ConcatFormat(format, s1, s2);

        return builder.ToString();
    }

    public static string Format(this int value, string format)
    {
        var builder = new StringBuilder(10);

        builder.ConcatFormat(format, value);

        return builder.ToString();
    }

    public static string FaceToString(this int number, bool full = false)
    {
        return full ? FacesFullDictionary[number] : FacesDictionary[number];
    }

    public static Color ColorFromSuit(int suit)
    {
        // In two-color mode, and in every daily game, suits 0 and 3 share one color and suits 1
        // and 2 share another; otherwise each suit has its own color.
        if (MonoSingleton<GameManager>.Instance.TwoColorDeck || MonoSingleton<GameManager>.Instance.IsDailyGame)
        {
            switch (suit)
            {
                case 0: return new Color32(88, 88, 91, 255);
                case 1: return new Color32(217, 27, 91, 255);
                case 2: return new Color32(217, 27, 91, 255);
                case 3: return new Color32(88, 88, 91, 255);
            }
        }

        switch (suit)
        {
            case 0: return new Color32(88, 88, 91, 255);
            case 1: return new Color32(217, 27, 91, 255);
            case 2: return new Color32(27, 117, 187, 255);
            case 3: return new Color32(0, 103, 56, 255);
        }

        // Any suit outside 0–3 shows yellow.
        return Color.yellow;
    }

    public static string SuitToUnicode(this int suit)
    {
        switch (suit)
        {
            case 0: return "♠";
            case 1: return "♥";
            case 2: return "♦";
            case 3: return "♣";
            // Suits outside 0–3 give an empty string.
            default: return string.Empty;
        }
    }
}
