/*
 * Resets Time.timeScale to 1 and turns MouseLook back on when this object starts.
 */
using UnityEngine;

public class Unpauser : MonoBehaviour
{
    private void Start()
    {
        Time.timeScale = 1;
        MouseLook.active = true;
    }
}
