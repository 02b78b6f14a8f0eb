/*
 * Serializable record of boss-cleared flags, high scores, a scene number and a tutorial step.
 */
using UnityEngine;

[System.Serializable]
public struct persistentDataStruct{
	public bool[] bossesCleared;
	public int[] highScores;
	public int sceneToPlay;
	public int tutorialStep;
}
