/*
 * Plays the game headless, one behaviour per test, by sending the messages that taps, collisions
 * and buttons would send and by stepping Engine time. Play is the usual start: fresh prefs and
 * settings, a new scene, one step so Awake and Start run, then the tutorial closed. Shade reads
 * the material names that mark cubes, and Output captures the console, where the logging stubs
 * report sounds, vibration and ad calls.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's statics are shared: all tests stand in this one class, which xunit runs in sequence.
public class GameTests
{
    static GameScene Play(string gameType = "normal")
    {
        PlayerPrefs.DeleteAll();
        GameHandler.LoadMainGameProperties();
        GameScene scene = GameScene.Load(gameType);
        // Clearing prefs sets the tutorial pref to 0, so Awake enables the tutorial; this step
        // must come before CloseTutorialButton, or that Awake would run later and enable it again.
        Engine.Step(0.02f);
        scene.Game.SendMessage("CloseTutorialButton");
        return scene;
    }

    static string Shade(GameObject cube, int slot = 0)
    {
        return cube.renderer.materials[slot].name;
    }

    static GameObject WrongCube()
    {
        // A cube without an overlay that is not the good one, so tapping it is a plain mistake and
        // not a powerup pickup.
        return GameScene.Cubes().First(c => c != GameHandler.GoodCube && Shade(c, 1) == "Transparent");
    }

    static void TapGoodCube()
    {
        GameHandler.GoodCube.SendMessage("OnMouseDown");
    }

    static string Output(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            play();
        }
        finally
        {
            // Restored in finally, so a failing assertion inside play still gives the console
            // back.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // One odd cube in the good shade, the others in the normal shade of the same colour.
    static void AssertOneOddCube(string goodShade)
    {
        // The colour is the shade name before its last underscore: blue_lighter gives blue.
        string colour = Shade(GameHandler.GoodCube).Substring(0, Shade(GameHandler.GoodCube).LastIndexOf('_'));
        Assert.Equal(colour + "_" + goodShade, Shade(GameHandler.GoodCube));
        Assert.All(GameScene.Cubes().Where(c => c != GameHandler.GoodCube), c => Assert.Equal(colour + "_normal", Shade(c)));
    }

    [Fact]
    public void StartTurnsOnTheCameraOfTheGameTypeAndChaosLeavesTheGrid()
    {
        GameHandler game = Play().Game.GetComponent<GameHandler>();
        // Normal type: MainCamera and its listener on, ChaosCamera off, and every cube on a 2x2
        // grid point.
        Assert.True(game.camera.enabled && game.camera.GetComponent<AudioListener>().enabled);
        Assert.False(game.camera2.enabled || game.camera2.GetComponent<AudioListener>().enabled);
        Assert.All(GameScene.Cubes(), c => Assert.Contains(c.transform.position, GameStatics.Possitions2x2));

        game = Play("chaos").Game.GetComponent<GameHandler>();
        // Chaos swaps the cameras and moves at least one cube off the grid.
        Assert.True(game.camera2.enabled && game.camera2.GetComponent<AudioListener>().enabled);
        Assert.False(game.camera.enabled || game.camera.GetComponent<AudioListener>().enabled);
        Assert.Contains(GameScene.Cubes(), c => !GameStatics.Possitions2x2.Contains(c.transform.position));
    }

    [Fact]
    public void TutorialHoldsTheGameUntilItIsClosedOnce()
    {
        Play();
        // The first Play stored the tutorial as closed; clearing prefs again makes this load show
        // it.
        PlayerPrefs.DeleteAll();
        GameScene scene = GameScene.Load("normal");
        Engine.Step(0.02f);
        Engine.Step(1f);
        Assert.True(scene.TutorialCanvas.activeSelf);
        Assert.Equal(GameplayProperties.StartTime, GameHandler.ActualTime);
        Assert.Empty(GameScene.Cubes());
        // A clone straight from the prefab, tapped while the tutorial is up, must not set off a
        // crash.
        GameObject strayCube = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Cube2x2"));
        strayCube.SendMessage("OnMouseDown");
        Assert.False(GameHandler.AreCubesCrashed);

        scene.Game.SendMessage("CloseTutorialButton");
        Engine.Step(1f);
        Assert.False(scene.TutorialCanvas.activeSelf);
        Assert.Equal(1, GameHandler.Level);
        Assert.Equal(4, GameScene.Cubes().Count);
        // One second off the start, give or take 0.01 for float steps.
        Assert.InRange(GameHandler.ActualTime, GameplayProperties.StartTime - 1.01f, GameplayProperties.StartTime - 0.99f);

        // The pref now says closed, so a new load starts level 1 without the tutorial.
        scene = GameScene.Load("normal");
        Engine.Step(0.02f);
        Assert.False(scene.TutorialCanvas.activeSelf);
        Assert.Equal(1, GameHandler.Level);
    }

    [Fact]
    public void LevelHasOneGoodCubeLighterThenLightFromTheHarderLevel()
    {
        Play();
        // Each tap of the good cube moves up one level; until level ChangeDificultyAtLevel (10)
        // the odd cube is lighter, and at 10 it is light.
        for (; GameHandler.Level < GameplayProperties.ChangeDificultyAtLevel; TapGoodCube())
        {
            AssertOneOddCube("lighter");
        }
        AssertOneOddCube("light");
    }

    [Fact]
    public void TappingTheGoodCubeDrawsTheNextLevelOnAGrowingGrid()
    {
        Play();
        // Plays up to level LevelSizes[7], 21, where size 7 is first expected.
        for (int level = 1; level <= GameplayProperties.LevelSizes[7]; level++)
        {
            // The largest n from 2 to 7 with level >= LevelSizes[n]; at level 21 that is 7.
            int size = Enumerable.Range(2, 6).Last(n => level >= GameplayProperties.LevelSizes[n]);
            Assert.Equal(level, GameHandler.Level);
            Assert.Equal(size * size, GameScene.Cubes().Count);
            Assert.Equal(size, GameScene.Cubes().Select(c => c.transform.position.x).Distinct().Count());
            Assert.Equal(size, GameScene.Cubes().Select(c => c.transform.position.z).Distinct().Count());
            GameObject board = GameHandler.ActualLevel;
            TapGoodCube();
            // The old board counts as destroyed as soon as the good cube is tapped.
            Assert.False(board);
        }
    }

    [Fact]
    public void TappingAWrongCubeBlowsTheBoardUpSavesTheScoreAndCallsTheAdASecondLater()
    {
        Play();
        GameObject good = GameHandler.GoodCube;
        Vector3 goodPosition = good.transform.position;
        // Half a second after a wrong tap the board has blown up, the good cube has not moved, and
        // the ad has not yet been called.
        string crash = Output(() =>
        {
            WrongCube().SendMessage("OnMouseDown");
            Engine.Step(0.5f);
        });
        Assert.True(GameHandler.AreCubesCrashed && GameHandler.isGameStopped);
        Assert.All(GameScene.Cubes().Where(c => c != good), c => Assert.True(c.rigidbody.velocity.magnitude > 0));
        Assert.Equal(goodPosition, good.transform.position);
        // Reaching level 1 in the first game: last score 1, best 1, one game played.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerPrefs.GetInt("LastScore"), PlayerPrefs.GetInt("BestScore1"), PlayerPrefs.GetInt("PlayedGames") });
        Assert.Contains("Handheld: Vibrate", crash);
        Assert.DoesNotContain("StartActivity", crash);
        // 0.6 s more, 1.1 s after the tap, the ad's Android call has been made.
        Assert.Contains("pl.dallevio.android.shades.StartActivity.Call", Output(() => Engine.Step(0.6f)));
    }

    [Fact]
    public void CollectingAPowerupAddsABuffAndClearsItsOverlay()
    {
        Play();
        GameObject powerup = null;
        // At most 300 boards are tried; if none had an overlay, powerup stays null and the next
        // lines fail.
        for (int i = 0; i < 300 && powerup == null; i++)
        {
            TapGoodCube();
            powerup = GameScene.Cubes().FirstOrDefault(c => Shade(c, 1) != "Transparent");
        }
        bool isColour = Shade(powerup, 1) == "powerup_colour";
        int buffs = isColour ? GameHandler.ColorBuffs : GameHandler.ContrastBuffs;
        powerup.SendMessage("OnMouseDown");
        Assert.Equal(buffs + 1, isColour ? GameHandler.ColorBuffs : GameHandler.ContrastBuffs);
        Assert.Equal("Transparent", Shade(powerup, 1));
        Assert.False(GameHandler.AreCubesCrashed);
    }

    [Fact]
    public void BuffsChangeTheShadesOnlyWhileAnyIsLeft()
    {
        GameScene scene = Play();
        // Each buff costs one and changes the shades: contrast turns the odd cube extra, then
        // colour leaves it lighter.
        scene.Game.SendMessage("ContrastBuff");
        Assert.Equal(GameplayProperties.ChangeContrastBuffAtStart - 1, GameHandler.ContrastBuffs);
        AssertOneOddCube("extra");
        scene.Game.SendMessage("ColorBuff");
        Assert.Equal(GameplayProperties.ChangeColorBuffAtStart - 1, GameHandler.ColorBuffs);
        AssertOneOddCube("lighter");

        // With no buffs left both messages change nothing.
        GameHandler.ColorBuffs = GameHandler.ContrastBuffs = 0;
        string[] shades = GameScene.Cubes().Select(c => Shade(c)).ToArray();
        scene.Game.SendMessage("ContrastBuff");
        scene.Game.SendMessage("ColorBuff");
        Assert.Equal(shades, GameScene.Cubes().Select(c => Shade(c)));
    }

    [Fact]
    public void ClockRunsDownGainsTimeEveryFewLevelsAndCrashesAtZero()
    {
        GameScene scene = Play();
        Engine.Step(1f);
        Assert.InRange(GameHandler.ActualTime, GameplayProperties.StartTime - 1.01f, GameplayProperties.StartTime - 0.99f);
        // Stops one level short of the first time bonus, so the next tap reaches level
        // AddTimeEveryXLevels.
        while (GameHandler.Level < GameplayProperties.AddTimeEveryXLevels - 1)
        {
            TapGoodCube();
        }
        Assert.False(scene.TimeAdded.GetComponent<Animation>().isPlaying);
        float before = GameHandler.ActualTime;
        TapGoodCube();
        // The short step lets the bonus show while leaving 0.02 of slack for the time it takes
        // off.
        Engine.Step(0.01f);
        Assert.InRange(GameHandler.ActualTime, before + GameplayProperties.TimeToAdd - 0.02f, before + GameplayProperties.TimeToAdd);
        Assert.True(scene.TimeAdded.GetComponent<Animation>().isPlaying);

        // One big step runs the clock down to about 3.15 s left.
        Engine.Step(GameHandler.ActualTime - 3.15f);
        string ticks = Output(() =>
        {
            for (int frame = 0; frame < 10; frame++)
            {
                Engine.Step(0.01f);
            }
            scene.Game.SendMessage("PauseButtonClicked");
            Engine.Step(1f);
        });
        // Splitting on the text gives one more piece than it has occurrences, so this counts
        // exactly one tick over the ten frames and the paused second.
        Assert.Equal(1, ticks.Split("AudioSource Tick").Length - 1);
        scene.Game.SendMessage("RestartOrResumeButton");
        // Resuming and stepping past what is left: the clock stops at 0 and the board crashes.
        Engine.Step(GameHandler.ActualTime + 0.1f);
        Assert.Equal(0, GameHandler.ActualTime);
        Assert.True(GameHandler.AreCubesCrashed && GameHandler.isGameStopped);
    }

    [Fact]
    public void PausedTimeIsNotCountedAndRestartAfterACrashStartsAtLevelOne()
    {
        GameScene scene = Play();
        scene.Game.SendMessage("PauseButtonClicked");
        // Five paused seconds must not come off the clock.
        Engine.Step(5f);
        Assert.True(GameHandler.isGameStopped);
        scene.Game.SendMessage("RestartOrResumeButton");
        Engine.Step(1f);
        Assert.InRange(GameHandler.ActualTime, GameplayProperties.StartTime - 1.01f, GameplayProperties.StartTime - 0.99f);

        TapGoodCube();
        // A wrong tap on level 2; restart must then bring back a level 1 board with no crash or
        // pause.
        WrongCube().SendMessage("OnMouseDown");
        scene.Game.SendMessage("RestartOrResumeButton");
        Assert.False(GameHandler.AreCubesCrashed || GameHandler.isGameStopped);
        Assert.Equal(1, GameHandler.Level);
        Assert.Equal(4, GameScene.Cubes().Count);
    }

    [Fact]
    public void GoToMenuButtonLoadsTheMainMenu()
    {
        GameScene scene = Play();
        scene.Game.SendMessage("GoToMenuButton");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // LoadLevel destroyed every object, so the old Game object is false.
        Assert.False(scene.Game);
    }

    [Fact]
    public void HighScoresKeepTheBestThreeTheLastScoreAndTheGamesPlayed()
    {
        PlayerPrefs.DeleteAll();
        // Five games ending on levels 3, 7, 5, 1 and 6: best three 7, 6, 5, last 6, five played.
        foreach (int level in new[] { 3, 7, 5, 1, 6 })
        {
            GameHandler.Level = level;
            GameHandler.SaveHighScores();
        }
        // Zeroing the statics before loading proves the scores came back from PlayerPrefs.
        GameHandler.topScore1 = GameHandler.topScore2 = GameHandler.topScore3 = 0;
        GameHandler.LoadHighScores();
        Assert.Equal(new[] { 7, 6, 5 }, new[] { GameHandler.topScore1, GameHandler.topScore2, GameHandler.topScore3 });
        Assert.Equal(6, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(5, PlayerPrefs.GetInt("PlayedGames"));
    }

    [Fact]
    public void SettingsAreKeptAndWithMusicOffNoSoundPlays()
    {
        GameScene scene = Play();
        GameHandler.isMusicOff = GameHandler.isVibratesOff = GameHandler.isSoundOff = 1;
        GameHandler.SaveMainGameProperties();
        GameHandler.isMusicOff = GameHandler.isVibratesOff = GameHandler.isSoundOff = 0;
        GameHandler.LoadMainGameProperties();
        Assert.Equal(new[] { 1, 1, 1 }, new[] { GameHandler.isMusicOff, GameHandler.isVibratesOff, GameHandler.isSoundOff });

        // Sets off each kind of sound and vibration: a buff, a collision, most of the clock
        // running down and a wrong tap.
        string played = Output(() =>
        {
            Engine.Step(1f);
            scene.Game.SendMessage("ContrastBuff");
            GameScene.Cubes()[0].SendMessage("OnCollisionEnter", new Collision());
            Engine.Step(GameHandler.ActualTime - 1f);
            WrongCube().SendMessage("OnMouseDown");
        });
        Assert.DoesNotContain("AudioSource", played);
        Assert.DoesNotContain("Vibrate", played);
    }

    [Fact]
    public void CollisionPlaysOneSoundAndNotAgainWithinHalfASecond()
    {
        Play();
        Engine.Step(1f);
        GameObject cube = GameScene.Cubes()[0];
        Func<int> collide = () => Output(() => cube.SendMessage("OnCollisionEnter", new Collision())).Split("AudioSource Collision").Length - 1;
        Assert.Equal(1, collide());
        // 0.5 s later the sound is still held back; at 0.6 s it plays again.
        Engine.Step(0.5f);
        Assert.Equal(0, collide());
        Engine.Step(0.1f);
        Assert.Equal(1, collide());
    }

    [Fact]
    public void FireShowAdRaisesShowAdOnlyForASubscriber()
    {
        int raised = 0;
        EventHandler subscriber = (sender, e) => raised++;
        // With no subscriber this must not throw; only the one raise made while subscribed counts.
        StaticInterop.FireShowAd();
        StaticInterop.ShowAd += subscriber;
        StaticInterop.FireShowAd();
        StaticInterop.ShowAd -= subscriber;
        Assert.Equal(1, raised);
    }
}
