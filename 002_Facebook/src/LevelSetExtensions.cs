/*
 * Copies a LevelSet, then replaces each of the copy's packs with a fresh copy of the source pack.
 */
using UnityEngine;

public static class LevelSetExtensions
{

    public static LevelSet Clone(this LevelSet source)
    {
        LevelSet result = Object.Instantiate(source);

        for (int i = 0; i < source.PackCount; ++i)
        {
            result.Packs[i] = Object.Instantiate(source.Packs[i]);
        }

        return result;
    }
}
