/*
 * Serializable settings pairing an integer spacing with on/off flags for four plant kinds.
 */
using UnityEngine;

[System.Serializable]
public struct TreeProfile{
	public int spacing;
	public bool trees;
	public bool bushes;
	public bool palms;
	public bool pines;
}
