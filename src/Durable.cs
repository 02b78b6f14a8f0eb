using UnityEngine;

//gives the player a boost to attack
public class Durable : MonoBehaviour
{
    /// <summary>
    /// An attack bonus read by other scripts.
    /// </summary>
    public int bonusStrength;
}
