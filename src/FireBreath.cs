/*
 * Damages a Player by damage each time a particle of this system hits it.
 */
using UnityEngine;

public class FireBreath : MonoBehaviour
{
    public int damage;

    void OnParticleCollision(GameObject other)
    {
        Player p = other.GetComponent<Player>();
        if (p != null)
        {
            p.Damage(damage);
        }
    }
}
