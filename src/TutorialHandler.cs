/*
 * Static flags hold the game during the tutorial: the tutorial is enabled while the stored
 * tutorial pref is 0, and StartClock sets GameHandler.SkipTimeUpdating. Awake publishes the canvas
 * to ShowCanvas.
 */
using System;
using UnityEngine;

public class TutorialHandler : MonoBehaviour
{
    public static bool isTutorialEnabled;
    public static bool areCubesInactive;

    public GameObject TutorialCanvas;
    private static GameObject tutorialCanvasSt;

    void Awake()
    {
        tutorialCanvasSt = TutorialCanvas;
        isTutorialEnabled = PlayerPrefs.GetInt("tutorial") == 0;
    }

    public static void StartClock(bool isClockRunning)
    {
        GameHandler.SkipTimeUpdating = !isClockRunning;
    }

    public static void ShowCanvas(bool isVisible)
    {
        tutorialCanvasSt.SetActive(isVisible);
    }

    public static void ActivateCube(bool areActive)
    {
        areCubesInactive = !areActive;
    }

    public void CloseTutorialButton()
    {
        // Storing 1 keeps later Awakes from enabling the tutorial again.
        PlayerPrefs.SetInt("tutorial", 1);
        isTutorialEnabled = false;
        GameHandler.PostTutorialClosed(GetComponent<GameHandler>());
    }
}
