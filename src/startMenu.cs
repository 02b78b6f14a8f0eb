/*
 * Unlocks the mouse cursor every frame while this menu object is active.
 */
using UnityEngine;

public class startMenu : MonoBehaviour
{
    void Update()
    {
        Cursor.lockState = CursorLockMode.None;
    }
}
