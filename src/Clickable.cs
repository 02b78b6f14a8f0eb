/*
 * Holds a UnityEvent that Clicker invokes when its ray hits this object.
 */
using UnityEngine;
using UnityEngine.Events;
public class Clickable : MonoBehaviour
{
    public UnityEvent OnClick;
}
