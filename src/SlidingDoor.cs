/*
 * Flips the Animator's "open" bool, so each call reverses the door's state.
 */
using UnityEngine;

public class SlidingDoor : MonoBehaviour
{
    public void Slide()
    {
        GetComponent<Animator>().SetBool("open", !GetComponent<Animator>().GetBool("open"));
    }
}
