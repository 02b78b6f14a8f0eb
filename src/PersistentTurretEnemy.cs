using UnityEngine;

public class PersistentTurretEnemy : MonoBehaviour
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
        // Fires regardless of sight line, unlike TurretEnemy.
        foreach (Turret t in turrets) {
            t.Shoot(Enemy.target.transform);
        }
    }
}
