/*
 * Sums the m_value field of every Collectable in the list; an empty list gives zero.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CollectableExtensions
{
    public static int TotalValue(this List<Collectable> collectables)
    {
        int total = 0;
        collectables.ForEach(coll => total += coll.m_value);
        return total;
    }
}
