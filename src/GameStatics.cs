/*
 * Holds the board positions for grid sizes 2 to 7, each a size*size array computed once when the
 * class initializes.
 */
using System;
using UnityEngine;

public class GameStatics
{
    public static Vector3[] Possitions2x2 = getGridPossitions(2);
    public static Vector3[] Possitions3x3 = getGridPossitions(3);
    public static Vector3[] Possitions4x4 = getGridPossitions(4);
    public static Vector3[] Possitions5x5 = getGridPossitions(5);
    public static Vector3[] Possitions6x6 = getGridPossitions(6);
    public static Vector3[] Possitions7x7 = getGridPossitions(7);

    //A square grid in the x-z plane, centred on the origin, within -5..5
    private static Vector3[] getGridPossitions(int size)
    {
        Vector3[] possitions = new Vector3[size * size];
        float cellSize = 10f / size;
        for (int i = 0; i < possitions.Length; i++)
        {
            // Index i gives column i % size on x and row i / size on z; for size 2, cellSize is 5
            // and i = 3 lands at (2.5, 0, 2.5).
            possitions[i] = new Vector3((i % size - (size - 1) / 2f) * cellSize, 0, (i / size - (size - 1) / 2f) * cellSize);
        }
        return possitions;
    }
}
