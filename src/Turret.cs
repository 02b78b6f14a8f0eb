using UnityEngine;
/*
Description: Turrets shoot towards a target
*/
public class Turret : MonoBehaviour
{
    [SerializeField] protected GameObject bullet;
    [SerializeField] protected float reload;
    [SerializeField] float offset;
    protected float delay;

    // Start is called before the first frame update
    void Start()
    {
        // Offset staggers the first shot; delay counts up and a shot needs delay > reload.
        delay = offset;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
    }

    // Fires at the input target
    public bool Shoot(Transform target)
    {
        // Turns to face the target even when not reloaded, so the aim stays on target.
        transform.LookAt(target);
        if (delay > reload)
        {
            // The bullet takes the turret's rotation, which is how Bullet knows its direction.
            GameObject.Instantiate(bullet, transform.position, transform.rotation);
            delay = 0;
            return true;
        }
        return false;
    }
}
