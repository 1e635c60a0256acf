// The Game scene as the Unity editor would hold it: its objects and the cube prefabs, built by hand.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameScene
{
    public GameObject Game, TutorialCanvas, TimeAdded;

    /// <summary>
    /// Rebuilds everything on each call: LoadLevel first destroys every existing object, and
    /// GameType is set before any Engine.Step, so Awake and Start see it.
    /// </summary>
    public static GameScene Load(string gameType)
    {
        Application.LoadLevel("Game");
        GameHandler.GameType = gameType;
        Material transparent = Resources.Load("Transparent", typeof(Material)) as Material;
        // One prefab per board size 2 to 7, named Cube2x2 to Cube7x7; Resources.Add takes each out
        // of the scene, so only its clones update or get hit.
        for (int size = 2; size <= 7; size++)
        {
            GameObject cube = new GameObject { name = "Cube" + size + "x" + size };
            // Both slots start Transparent; the tests read slot 0 as the cube's shade and slot 1
            // as its powerup overlay.
            cube.AddComponent<Renderer>().materials = new[] { transparent, transparent };
            cube.AddComponent<Rigidbody>();
            cube.AddComponent<Collider>();
            CubeHandler cubeHandler = cube.AddComponent<CubeHandler>();
            cubeHandler.radius = 15;
            cubeHandler.power = 10;
            Resources.Add(cube.name, cube);
        }
        new GameObject { name = "Ad", tag = "Ad" }.AddComponent<Advertisment>();

        GameScene scene = new GameScene();
        scene.TimeAdded = new GameObject { name = "TimeAdded" };
        scene.TimeAdded.AddComponent<Animation>();
        scene.TimeAdded.AddComponent<TimeAddController>();
        scene.TutorialCanvas = new GameObject { name = "TutorialCanvas" };

        scene.Game = new GameObject { name = "Game" };
        GameHandler gameHandler = scene.Game.AddComponent<GameHandler>();
        gameHandler.camera = NewObject<Camera>("MainCamera");
        gameHandler.camera.gameObject.AddComponent<AudioListener>();
        gameHandler.camera2 = NewObject<Camera>("ChaosCamera");
        gameHandler.camera2.gameObject.AddComponent<AudioListener>();
        gameHandler.AudioPowerupUsed = NewObject<AudioSource>("PowerupUsed");
        gameHandler.AudioPowerupCollected = NewObject<AudioSource>("PowerupCollected");
        gameHandler.AudioTick = NewObject<AudioSource>("Tick");
        gameHandler.AudioTimeAdded = NewObject<AudioSource>("TimeAdded");
        gameHandler._collision1 = NewObject<AudioSource>("Collision1");
        gameHandler._collision2 = NewObject<AudioSource>("Collision2");
        // TutorialHandler sits on the same object as GameHandler because CloseTutorialButton finds
        // it with GetComponent.
        scene.Game.AddComponent<TutorialHandler>().TutorialCanvas = scene.TutorialCanvas;
        return scene;
    }

    public static List<GameObject> Cubes()
    {
        // ActualLevel's children are the board; while it is null or destroyed, an empty list comes
        // back.
        return GameHandler.ActualLevel ? GameHandler.ActualLevel.transform.Cast<Transform>().Select(t => t.gameObject).ToList() : new List<GameObject>();
    }

    /// <summary>
    /// Each camera and sound gets its own GameObject named after it, which is the name
    /// AudioSource.Play prints.
    /// </summary>
    private static T NewObject<T>(string name) where T : Component, new()
    {
        return new GameObject { name = name }.AddComponent<T>();
    }
}
