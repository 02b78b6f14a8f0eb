using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class TurretEnemy : MonoBehaviour
{
    Turret[] turrets;
    // Start is called before the first frame update
    void Start()
    {
        turrets = GetComponentsInChildren<Turret>();
    }

    // Update is called once per frame
    void Update()
    {
        // Enemy is required on this object so sight can be checked; turrets fire only when the
        // target is visible.
        if (GetComponent<Enemy>().CanSeeTarget(transform)) {
            foreach (Turret t in turrets) {
                t.Shoot(Enemy.target.transform);
            }
        }
    }
}
