/*
 * Holds a numeric value and an alternate name.
 */
using UnityEngine;

public class BlockDetails : MonoBehaviour
{
    public float value;
    public string alternate;
}
