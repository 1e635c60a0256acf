/*
 * Handles each cube in a tapping game. Tapping a cube that is not the good cube either collects a
 * colour or contrast buff, or, if it carries neither, detonates the good cube and stops play.
 * Tapping the good cube destroys the current level and draws a new one, sized by the current level
 * number. Collisions play one of two sounds with a cooldown. Cubes share all game state through
 * static GameHandler fields, so they coordinate only through them.
 */
using System;
using UnityEngine;





public class CubeHandler : MonoBehaviour
{
	/// <summary>
	/// Static, so every cube draws collision-sound choices from one shared sequence.
	/// </summary>
	static System.Random rand = new System.Random ();
	public bool IsGoodCube = false;
	public bool IsChangeColorBuff = false;
	public bool IsChangeContrastBuff = false;
	public float radius;
	public float power;
	private float time = 0f;
	public AudioSource _collision1;
	public AudioSource _collision2;
	private float startTime;
	private float lastCollision;
	// Use this for initialization
	void Start ()
	{
		startTime = Time.time;
		_collision1 = GameHandler.Collision1;
		_collision2 = GameHandler.Collision2;
	}
	// Update is called once per frame
	void Update ()
	{
		if (GameHandler.GameType != "chaos") {
			if (GameHandler.Level == 1) {
				// On level 1 outside chaos mode, a cube left of x = -4 within 0.05 s of startTime
				// lowers Level and rebuilds the level at size 2.
				if (this.transform.position.x < -4f && startTime + 0.05f > Time.time) {
					Debug.Log ("called back");
					startTime = Time.time;
					GameHandler.Level--;
					Destroy (GameHandler.ActualLevel);
					GameHandler.DrawLevel (2);
				}
			}
		}
	}

	private void OnMouseDown ()
	{
		if (!TutorialHandler.areCubesInactive && !GameHandler.AreCubesCrashed) {
			if (!this.IsGoodCube) {
				if (!GameHandler.isGameStopped) {
					if (this.IsChangeColorBuff) {
						// Both buff flags are cleared once the buff is collected, so a later tap
						// on this cube falls through to the crash branch.
						CubeHandler cubeh = (CubeHandler)this.gameObject.GetComponent (typeof(CubeHandler));
						cubeh.IsChangeColorBuff = false;
						GameHandler.ColorBuffs++;
						Material[] mats = this.gameObject.renderer.materials;
						// Overwrites the second material slot, so every buff cube needs at least
						// two materials.
						mats [1] = Resources.Load ("Transparent", typeof(Material)) as Material;
						this.gameObject.renderer.materials = mats;
						if (GameHandler.isMusicOff == 0) {
							GameHandler.audioPowerupCollected.Play ();
						}
					} else if (this.IsChangeContrastBuff) {
						CubeHandler cubeh = (CubeHandler)this.gameObject.GetComponent (typeof(CubeHandler));
						cubeh.IsChangeContrastBuff = false;
						GameHandler.ContrastBuffs++;
						Material[] mats = this.gameObject.renderer.materials;
						mats [1] = Resources.Load ("Transparent", typeof(Material)) as Material;
						this.gameObject.renderer.materials = mats;
						if (GameHandler.isMusicOff == 0) {
							GameHandler.audioPowerupCollected.Play ();
						}
					} else {
						// A wrong tap explodes the good cube, not the tapped one.
						CubeHandler cubeh = (CubeHandler)GameHandler.GoodCube.GetComponent (typeof(CubeHandler));
						cubeh.MakeBoom ();
						GameHandler.AreCubesCrashed = true;
						GameHandler.isGameStopped = true;
					}
				}
			} else {
				if (!GameHandler.isGameStopped) {
					Debug.Log ("GoodCubeTapped");
					GameHandler.AreCubesCrashed = false;
					GameHandler.isGameStopped = false;
					DestroyObject (GameHandler.ActualLevel);

					GameHandler.getRandomMaterials ();
					// Picks the first band i (3 to 7) where Level < LevelSizes[i] - 1 and draws
					// size i - 1. A Level below LevelSizes[3] - 1 gives size 2, and anything
					// beyond LevelSizes[7] - 1 stays at 7.
					if (GameHandler.Level < GameplayProperties.LevelSizes [3] - 1)
						GameHandler.DrawLevel (2);
					else if (GameHandler.Level < GameplayProperties.LevelSizes [4] - 1)
						GameHandler.DrawLevel (3);
					else if (GameHandler.Level < GameplayProperties.LevelSizes [5] - 1)
						GameHandler.DrawLevel (4);
					else if (GameHandler.Level < GameplayProperties.LevelSizes [6] - 1)
						GameHandler.DrawLevel (5);
					else if (GameHandler.Level < GameplayProperties.LevelSizes [7] - 1)
						GameHandler.DrawLevel (6);
					else {
						GameHandler.DrawLevel (7);
					}
				}
			}
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		// lastCollision starts at 0, so no sound plays until 0.55 s of game time have passed.
		if (GameHandler.isMusicOff == 0 && lastCollision + 0.55f < Time.time) {
			int collisionSwitch = rand.Next (0, 100);
			// Next(0, 100) yields 0–99, so 49 of 100 values pick sound 1 and 51 pick sound 2.
			if (collisionSwitch > 50) {
				if (_collision1 != null) {
					_collision1.Play ();
				}
			} else {
				if (_collision2 != null) {
					_collision2.Play ();
				}
			}
			lastCollision = Time.time;
		}
	}
	
	public void MakeBoom ()
	{
		try{
			GameObject go = GameObject.FindGameObjectWithTag("Ad");
			Advertisment adv = go.GetComponent<Advertisment>();
			adv.ShowAd();
			Debug.Log ("ad shown");
		}
		catch(Exception){
			Debug.Log ("ad not shown");
			// Rethrowing means a failed ad skips the save, the explosion and failTime.
			throw;
		}
		GameHandler.SaveHighScores();
		// Freezes the exploding cube while the force pushes its neighbours.
		this.rigidbody.constraints = RigidbodyConstraints.FreezePosition;
		this.rigidbody.freezeRotation = true;
		Vector3 explosionPos = transform.position;
		GameHandler.AreCubesCrashed = true;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
		foreach (Collider hit in colliders) {
			if(GameHandler.GameType == "chaos"){
				if (hit && hit.rigidbody) {
					// Chaos mode uses four times the force, with the same upward modifier of 3.
					hit.rigidbody.AddExplosionForce (power*4, explosionPos, radius, 3.0f);
				}
			}
			else{
				if (hit && hit.rigidbody) {
					hit.rigidbody.AddExplosionForce (power, explosionPos, radius, 3.0f);
				}
			}
		}
		if (GameHandler.isVibratesOff == 0) {
			Handheld.Vibrate ();
		}
		GameHandler.failTime = Time.time;
	}

}
