/*
 * Serializable state that an Extracter writes as JSON and reads back: the item, the timer and the
 * interval.
 */
using UnityEngine;

[System.Serializable]
public class ExtracterData
{
    public string itemGenerating;
    public float delay;
    public float spawnTime;
}
