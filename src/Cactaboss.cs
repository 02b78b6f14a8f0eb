/*
 * While the Enemy on this object sees the shared target, every child SpineLauncher is asked to
 * fire a homing spine at it.
 */
using UnityEngine;

public class Cactaboss : MonoBehaviour
{
    SpineLauncher[] turrets;

    void Start()
    {
        turrets = GetComponentsInChildren<SpineLauncher>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<Enemy>().CanSeeTarget(transform))
        {
            foreach (SpineLauncher t in turrets)
            {
                t.Shoot(Enemy.target.transform);
            }
        }
    }
}
