/*
 * When the Enemy on this object can see the shared target, every child Boss1Turret is asked to
 * shoot at it.
 */
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class Boss1 : MonoBehaviour
{
    Boss1Turret[] turrets;

    void Start()
    {
        turrets = GetComponentsInChildren<Boss1Turret>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<Enemy>().CanSeeTarget(transform)) {
            foreach (Boss1Turret t in turrets) {
                t.Shoot(Enemy.target.transform);
            }
        }
    }
}
