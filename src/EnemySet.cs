/*
 * Serializable grouping of enemy GameObjects that Unity can store as one field.
 */
using UnityEngine;

[System.Serializable]
public struct EnemySet{
	public GameObject[] enemies;
}
