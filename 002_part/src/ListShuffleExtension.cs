/*
 * Shuffles a list in place with a Fisher–Yates pass: from the end, it swaps each slot n with a
 * random index from 0 to n.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ListShuffleExtension 
{
    public static void Shuffle<T>(this List<T> list)
    {
        System.Random RNG = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = RNG.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
