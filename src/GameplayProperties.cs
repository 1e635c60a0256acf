using System;

public class GameplayProperties
{
    //Seconds on the clock at the start, and how often and how much time is added
    public static float StartTime = 10f;
    public static int AddTimeEveryXLevels = 5;
    public static float TimeToAdd = 5f;

    /// <summary>
    /// The buffs a player starts with; each use takes one away.
    /// </summary>
    public static int ChangeColorBuffAtStart = 1;
    public static int ChangeContrastBuffAtStart = 1;

    //From this level on the good cube is only "light"
    public static int ChangeDificultyAtLevel = 10;

    //Percent of the boards with a powerup cube
    public static int PowerupRate = 20;

    //LevelSizes[n] is the level from which the board has n x n cubes
    public static int[] LevelSizes = { 0, 0, 1, 3, 6, 10, 15, 21 };
}
