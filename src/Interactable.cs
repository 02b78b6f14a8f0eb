/*
 * Holds a prompt text and an event to invoke on interaction.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{

    public string interactMessage = "E to interact";
    public UnityEvent Action;
}
