using UnityEngine;

//allows the player to drop more
public class Dense : MonoBehaviour
{
    /// <summary>
    /// A drop multiplier read by other scripts.
    /// </summary>
    public float multiplier;
}
