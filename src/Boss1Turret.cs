/*
 * Flips the animator's Raised flag each time the base turret actually fires, alternating the pose
 * per shot.
 */
using UnityEngine;

public class Boss1Turret : Turret
{
    public Animator anim;
    public new bool Shoot(Transform target) {
        if (base.Shoot(target)) {
            anim.SetBool("Raised", !anim.GetBool("Raised"));
            return true;
        } 
        return false;
    }
}
