/*
 * Runs a find-the-odd-cube game. Each level instantiates size-by-size cube prefabs, tints one
 * random good cube with a lighter shade of a randomly picked material set, and races a shared
 * deadline. Start copies inspector references into static fields. CheckForTutorial then picks a
 * camera by GameType and either shows the tutorial or calls StartGame, which resets state and
 * draws a 2x2 level. Nearly all state is static, so DrawLevel, the buff handlers and Update share
 * one game. Update turns the deadline into remaining time, ticks near the end and calls MakeBoom
 * on the good cube at zero. Scores and settings persist in PlayerPrefs.
 */
using System;
using UnityEngine;

public class GameHandler : MonoBehaviour
{
    /// <summary>
    /// Four shades of one material set; getRandomMaterials reloads all four together so they always
    /// come from the same set.
    /// </summary>
    public static Material selectedMaterial, selectedMaterial_Light, selectedMaterial_Lighter, selectedMaterial_ExtraLight;
    public static GameObject GoodCube;
    public static GameObject ActualLevel;
    /// <summary>
    /// Material sets are numbered from 1 up to this value inclusive in resource names.
    /// </summary>
    private static int _numberOfMaterials = 11;
    /// <summary>
    /// An absolute Time.time deadline, not a duration; time bonuses and resumed pauses push it
    /// forward.
    /// </summary>
    private static float PlayersTime;
    /// <summary>
    /// Time.time when pause was pressed, used to shift the deadline by the paused span.
    /// </summary>
    private static float PauseTime;
    /// <summary>
    /// Keeps ticks at least 0.5 s apart, because each 0.2 s tick window spans several frames.
    /// </summary>
    private static float LastTickTime;
    public static float ActualTime;

    public static float failTime = 0;
    /// <summary>
    /// When set, Update skips the deadline check and shows the full start time.
    /// </summary>
    public static bool SkipTimeUpdating;

    public AudioSource AudioPowerupUsed;
    /// <summary>
    /// Static copies of the inspector fields are assigned in Start so static methods can play
    /// sounds.
    /// </summary>
    public static AudioSource audioPowerupUsed;

    public AudioSource AudioPowerupCollected;
    public static AudioSource audioPowerupCollected;

    public AudioSource AudioTick;
    public static AudioSource audioTick;

    public AudioSource AudioTimeAdded;
    public static AudioSource audioTimeAdded;

    public AudioSource _collision1;
    public static AudioSource Collision1;

    public AudioSource _collision2;
    public static AudioSource Collision2;

    /// <summary>
    /// Read from and written to PlayerPrefs as ints; the code here plays audio only when isMusicOff
    /// is 0.
    /// </summary>
    public static int isSoundOff;
    public static int isMusicOff;

    public static int isVibratesOff;

    /// <summary>
    /// The value "chaos" switches to the second camera and scatters cubes randomly.
    /// </summary>
    public static string GameType;

    public Camera camera;
    private static Camera cameraSt;

    public Camera camera2;
    private static Camera camera2St;

    /// <summary>
    /// One shared generator for good-cube, powerup, material and chaos-offset picks.
    /// </summary>
    private static System.Random rnd = new System.Random();

    /// <summary>
    /// When true, pausing leaves the clock running and RestartOrResumeButton starts a new game.
    /// </summary>
    public static bool AreCubesCrashed = false;
    //Parameters of the game
    public static int CubesCountAtLevel = 0;
    /// <summary>
    /// Incremented by every DrawLevel, so it is also the score SaveHighScores stores.
    /// </summary>
    public static int Level = 0;
    public static int ColorBuffs = 0;
    public static int ContrastBuffs = 0;
    public static bool isGameStopped = false;
    public static int topScore1 = 0;
    public static int topScore2 = 0;
    public static int topScore3 = 0;

    private void CheckForTutorial()
    {
        // Only one camera and its AudioListener are enabled at a time, since Unity expects a
        // single active listener.
        if(GameType=="chaos")
        {
            cameraSt.enabled = false;
            camera2St.enabled = true;
            cameraSt.GetComponent<AudioListener>().enabled = false;
            camera2St.GetComponent<AudioListener>().enabled = true;


        }
        else
        {
            cameraSt.enabled = true;
            camera2St.enabled = false;
            cameraSt.GetComponent<AudioListener>().enabled = true;
            camera2St.GetComponent<AudioListener>().enabled = false;
        }
        Debug.Log("check_for_tut_game tutvalue: "+ TutorialHandler.isTutorialEnabled);
        // With the tutorial on, the clock is held and the cube deactivated; the game starts later
        // through PostTutorialClosed.
        if (TutorialHandler.isTutorialEnabled)
        {
            TutorialHandler.StartClock(false);
            TutorialHandler.ShowCanvas(true);
            TutorialHandler.ActivateCube(false);
        }
        else
        {
            TutorialHandler.ShowCanvas(false);
            StartGame();
        }
    }
    /// <summary>
    /// Reverses the tutorial setup from CheckForTutorial and starts the game on the given instance,
    /// because StartGame is an instance method.
    /// </summary>
    public static void PostTutorialClosed(GameHandler gh)
    {
        TutorialHandler.StartClock(true);
        TutorialHandler.ShowCanvas(false);
        TutorialHandler.ActivateCube(true);
        gh.StartGame();
    }
    public void StartGame()
    {
        failTime = 0;
        // Removes the previous level's cubes before a fresh level is drawn.
        if (ActualLevel != null)
        {
            DestroyObject(ActualLevel);
        }
        Level = 0;
        isGameStopped = false;
        AreCubesCrashed = false;

        ColorBuffs = GameplayProperties.ChangeColorBuffAtStart;
        ContrastBuffs = GameplayProperties.ChangeContrastBuffAtStart;



        // With StartTime 10 at Time.time 30, the deadline is 40.
        PlayersTime = GameplayProperties.StartTime + Time.time;

        // Materials must be loaded before DrawLevel assigns them to cubes.
        getRandomMaterials();
        DrawLevel(2);
    }
    public static void DrawLevel( int size)
    {
        // Incremented first, so timeAdd and the difficulty check in DrawGoodCube see the new level
        // number.
        Level++;
        CubesCountAtLevel = size * size;
        timeAdd();
        GameObject levelObject = new GameObject();
        levelObject.name = "level_" + GameHandler.Level;
        levelObject.transform.position = new Vector3(0, 0, 0);
        Vector3[] possitions = getTableOfPossitions(size);
        // For size 3 there are 9 cubes, so the good cube index is 0 to 8.
        int selectedGoodCube = rnd.Next(0, CubesCountAtLevel);
        // The powerup cube is always a different cube from the good one.
        int selectedPowerupCube = getRandomPowerupCubeNumber(selectedGoodCube);
        for (int i = 0; i < CubesCountAtLevel; i++)
        {
            // Prefabs are loaded by name, e.g. Cube3x3; grid positions come from tables for sizes
            // 2 to 7.
            GameObject cube = (GameObject)Instantiate(Resources.Load("Cube" + size + "x" + size));
            cube.transform.parent = levelObject.transform;
            if (selectedGoodCube == i)
            {
                DrawGoodCube(cube);
            }
            else
            {
                DrawWrongCube(cube);
            }
            // Runs after the normal tint, so a powerup rewrites slot 0 with the base material and
            // sets slot 1.
            if (selectedPowerupCube == i)
            {
                DrawPowerupCube(cube);
            }
            cube.transform.position = possitions[i];
            // Next(-500, 500) gives -500 to 499, so X and Z land between -5.00 and 4.99, while Y
            // keeps its grid value.
            if (GameType == "chaos")
            {
                float getX = rnd.Next(-500, 500);
                getX = getX / 100;
                float getZ = rnd.Next(-500, 500);
                getZ = getZ / 100;
                cube.transform.position = new Vector3(getX,cube.transform.position.y,getZ);
            }
        }
        ActualLevel = levelObject;
    }

    public static void LoadHighScores()
    {
        topScore1 = PlayerPrefs.GetInt("BestScore1");
        topScore2 = PlayerPrefs.GetInt("BestScore2");
        topScore3 = PlayerPrefs.GetInt("BestScore3");
    }

    public static void LoadMainGameProperties()
    {
        // PlayerPrefs.GetInt returns 0 for unset keys, so the flags start at 0 on a fresh install.
        isMusicOff = PlayerPrefs.GetInt("music");
        isVibratesOff = PlayerPrefs.GetInt("vibrate");
        isSoundOff = PlayerPrefs.GetInt("sound");
    }

    public static void SaveMainGameProperties()
    {
        PlayerPrefs.SetInt("music", isMusicOff);
        PlayerPrefs.SetInt("vibrate", isVibratesOff);
        PlayerPrefs.SetInt("sound", isSoundOff);
    }

    public static void SaveHighScores()
    {
        PlayerPrefs.SetInt("LastScore", Level);

        int bestScore1 = PlayerPrefs.GetInt("BestScore1");
        int bestScore2 = PlayerPrefs.GetInt("BestScore2");
        int bestScore3 = PlayerPrefs.GetInt("BestScore3");
        int playedGames = PlayerPrefs.GetInt("PlayedGames");
        // A missing key reads as 0, so the first saved game records 1.
        if (playedGames == 0)
        {
            playedGames = 1;
        }
        else
            playedGames++;

        PlayerPrefs.SetInt("PlayedGames", playedGames);
         

        // Ranks shift down when Level beats one. With stored 10, 7, 4 and Level 8, the second
        // check moves 7 to third and writes 8 second, giving 10, 8, 7. A Level equal to a stored
        // score changes nothing, because every comparison is strict.
        if (bestScore1 < Level)
        {
            PlayerPrefs.SetInt("BestScore3", PlayerPrefs.GetInt("BestScore2"));
            PlayerPrefs.SetInt("BestScore2", PlayerPrefs.GetInt("BestScore1"));
            PlayerPrefs.SetInt("BestScore1", Level);
        }

        if (bestScore1 > Level && bestScore2 < Level)
        {
            PlayerPrefs.SetInt("BestScore3", PlayerPrefs.GetInt("BestScore2"));
            PlayerPrefs.SetInt("BestScore2", Level);
        }

        if (bestScore2 > Level && bestScore3 < Level)
        {
            PlayerPrefs.SetInt("BestScore3", Level);
        }
        // The statics are refreshed from storage so they match the new ranking.
        topScore1 = PlayerPrefs.GetInt("BestScore1");
        topScore2 = PlayerPrefs.GetInt("BestScore2");
        topScore3 = PlayerPrefs.GetInt("BestScore3");
    }

    private static int getRandomPowerupCubeNumber(int goodCube)
    {
        // Retries recursively until the pick differs from the good cube, which needs at least two
        // cubes.
        int rndPowerUp = rnd.Next(0, CubesCountAtLevel);
        if (rndPowerUp != goodCube) return rndPowerUp;
        return getRandomPowerupCubeNumber(goodCube);
    }

    private static void timeAdd()
    {
        // With AddTimeEveryXLevels 5, levels 5, 10 and 15 extend the deadline by TimeToAdd.
        if (Level % GameplayProperties.AddTimeEveryXLevels == 0)
        {
            PlayersTime += GameplayProperties.TimeToAdd;
            TimeAddController.StartAnimation();
            if (isMusicOff == 0)
            {
                audioTimeAdded.Play();
            }
        }
    }
    /// <summary>
    /// Sizes outside 2 to 7 match no case and return an empty array.
    /// </summary>
    private static Vector3[] getTableOfPossitions(int size)
    {
        Vector3[] possitionsArray = new Vector3[0];
        switch (size)
        {
            case 2:
                possitionsArray = GameStatics.Possitions2x2;
                break;
            case 3:
                possitionsArray = GameStatics.Possitions3x3;
                break;
            case 4:
                possitionsArray = GameStatics.Possitions4x4;
                break;
            case 5:
                possitionsArray = GameStatics.Possitions5x5;
                break;
            case 6:
                possitionsArray = GameStatics.Possitions6x6;
                break;
            case 7:
                possitionsArray = GameStatics.Possitions7x7;
                break;
        }
        return possitionsArray;
    }
    public static void getRandomMaterials()
    {
        //Draw random colors to materials
        int selectedMaterialNumber = rnd.Next(1, _numberOfMaterials + 1);
        selectedMaterial = Resources.Load("mat_" + selectedMaterialNumber + "_normal", typeof(Material)) as Material;
        selectedMaterial_Light = Resources.Load("mat_" + selectedMaterialNumber + "_light", typeof(Material)) as Material;
        selectedMaterial_Lighter = Resources.Load("mat_" + selectedMaterialNumber + "_lighter", typeof(Material)) as Material;
        selectedMaterial_ExtraLight = Resources.Load("mat_" + selectedMaterialNumber + "_extra", typeof(Material)) as Material;
    }

    /// <summary>
    /// The static fields must be set before CheckForTutorial, which may start the game at once.
    /// </summary>
    void Start()
    {
        audioTimeAdded = AudioTimeAdded;
        audioPowerupCollected = AudioPowerupCollected;
        audioPowerupUsed = AudioPowerupUsed;
        audioTick = AudioTick;

        cameraSt = camera;
        camera2St = camera2;

        Collision1 = _collision1;
        Collision2 = _collision2;

        CheckForTutorial();
    }
    void Update()
    {
        if (!SkipTimeUpdating)
        {
            if (!isGameStopped)
            {
                // Remaining time is derived from the absolute deadline each frame.
                ActualTime = PlayersTime - Time.time;
                if (ActualTime < 0)
                {
                    // Setting isGameStopped keeps this branch from running again, so MakeBoom is
                    // called once per timeout.
                    isGameStopped = true;
                    ActualTime = 0;
                    CubeHandler script = GoodCube.GetComponent(typeof(CubeHandler)) as CubeHandler;
                    script.MakeBoom();
                }
            }
            // Three 0.2 s windows around 3, 2 and 1 seconds left each play a single tick, thanks
            // to the 0.5 s gap on LastTickTime.
            if (ActualTime > 0.9f && ActualTime < 1.1f && isMusicOff == 0 && !isGameStopped && Time.time - LastTickTime > 0.5f)
            {
                LastTickTime = Time.time;
                AudioTick.Play();
            }
            if (ActualTime > 1.9f && ActualTime < 2.1f && isMusicOff == 0 && !isGameStopped && Time.time - LastTickTime > 0.5f)
            {
                LastTickTime = Time.time;
                AudioTick.Play();
            }
            if (ActualTime > 2.9f && ActualTime < 3.1f && isMusicOff == 0 && !isGameStopped && Time.time - LastTickTime > 0.5f)
            {
                LastTickTime = Time.time;
                AudioTick.Play();
            }
        }
        else
        {
            // While updates are skipped, the display holds the full start time.
            ActualTime = GameplayProperties.StartTime;
        }
    }

    private static void DrawGoodCube(GameObject cube)
    {
        CubeHandler script = cube.GetComponent(typeof(CubeHandler)) as CubeHandler;
        script.IsGoodCube = true;
        // Unity's renderer.materials returns an array; edits take effect only when it is assigned
        // back.
        Material[] mats = cube.renderer.materials;

        // Below ChangeDificultyAtLevel the good cube uses the _lighter shade; from that level on
        // it uses _light.
        if (Level < GameplayProperties.ChangeDificultyAtLevel)
        {
            mats[0] = selectedMaterial_Lighter;
        }
        else
        {
            mats[0] = selectedMaterial_Light;
        }
        cube.renderer.materials = mats;
        // Stored so Update and ContrastBuff can reach this level's good cube.
        GoodCube = cube;
    }

    private static void DrawWrongCube(GameObject cube)
    {
        Material[] mats = cube.renderer.materials;
        mats[0] = selectedMaterial;
        cube.renderer.materials = mats;
    }
    private static void DrawPowerupCube(GameObject cube)
    {
        // Next(0, 100) gives 0 to 99 and the test is >=, so a rate of 30 passes for 31 of 100
        // values. A second draw splits contrast and colour powerups evenly.
        int randomRate = rnd.Next(0, 100);
        if (GameplayProperties.PowerupRate >= randomRate)
        {
            randomRate = rnd.Next(0, 2);
            if (randomRate == 1)
            {
                Material[] mats = cube.renderer.materials;
                CubeHandler script = cube.GetComponent(typeof(CubeHandler)) as CubeHandler;
                script.IsChangeContrastBuff = true;
                mats[0] = selectedMaterial;
                mats[1] = Resources.Load("powerup_contrast", typeof(Material)) as Material;
                cube.renderer.materials = mats;
            }
            else
            {
                Material[] mats = cube.renderer.materials;
                CubeHandler script = cube.GetComponent(typeof(CubeHandler)) as CubeHandler;
                script.IsChangeColorBuff = true;
                mats[0] = selectedMaterial;
                mats[1] = Resources.Load("powerup_colour", typeof(Material)) as Material;
                cube.renderer.materials = mats;
            }
        }

    }

    /// <summary>
    /// Swaps the good cube to the _extra shade of the current set, leaving other cubes unchanged.
    /// </summary>
    public void ContrastBuff()
    {
        if (ContrastBuffs > 0)
        {
            Material[] mats = GoodCube.renderer.materials;
            mats[0] = selectedMaterial_ExtraLight;
            GoodCube.renderer.materials = mats;
            ContrastBuffs--;
            if (isMusicOff == 0)
            {
                audioPowerupUsed.Play();
            }
        }
    }

    /// <summary>
    /// Loads a new material set and retints slot 0 of every cube, keeping the good cube distinct
    /// under the same difficulty rule as DrawGoodCube; powerup slot 1 is untouched.
    /// </summary>
    public void ColorBuff()
    {
        if (ColorBuffs > 0)
        {
            getRandomMaterials();
            foreach (Transform cube in ActualLevel.transform)
            {
                CubeHandler script = cube.gameObject.GetComponent(typeof(CubeHandler)) as CubeHandler;
                if (!script.IsGoodCube)
                {
                    Material[] mats = cube.gameObject.renderer.materials;
                    mats[0] = selectedMaterial;
                    cube.gameObject.renderer.materials = mats;
                }
                else
                {
                    Material[] mats = cube.gameObject.renderer.materials;
                    if (Level < GameplayProperties.ChangeDificultyAtLevel)
                    {
                        mats[0] = selectedMaterial_Lighter;
                    }
                    else
                    {
                        mats[0] = selectedMaterial_Light;
                    }
                    cube.gameObject.renderer.materials = mats;
                }
            }
            ColorBuffs--;
            if (isMusicOff == 0)
            {
                audioPowerupUsed.Play();
            }
        }
    }
    public void PauseButtonClicked()
    {
        PauseTime = Time.time;
        // After a crash the clock is not stopped, so resume acts as a restart instead.
        if (!AreCubesCrashed)
        {
            isGameStopped = true;
        }
    }

    public void RestartOrResumeButton()
    {
        if (isGameStopped)
        {
            // Paused at 50 and resumed at 58 adds 8 seconds to the deadline.
            float actualPause = Time.time - PauseTime;
            PlayersTime += actualPause;
            isGameStopped = false;
        }
        if (AreCubesCrashed)
        {
            AreCubesCrashed = false;
            StartGame();
        }
    }

    public void GoToMenuButton()
    {
        // Loading a scene discards its objects, but static fields here keep their values.
        Application.LoadLevel("MainMenu");
    }

   
}
