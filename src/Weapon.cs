/*
 * Returns damage, knockback and hit delay packed into a Vector3's x, y and z.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float damage = 1f;
    public float hitDelay = .5f;
    public float knockback;

    public Vector3 GetStats()
    {
        return new Vector3(damage, knockback, hitDelay);
    }
}
