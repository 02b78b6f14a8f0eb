/*
 * Counts time since the last shot, starting from offset so launchers can be staggered, and Shoot
 * fires a Spine at the target once reload has passed.
 */
using UnityEngine;

public class SpineLauncher : MonoBehaviour
{
    [SerializeField] protected GameObject bullet;
    [SerializeField] protected float reload;
    [SerializeField] float offset;
    protected float delay;

    // Start is called before the first frame update
    void Start()
    {
        delay = offset;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
    }
    public bool Shoot(Transform target)
    {
        Debug.Log("subclass method called");
        if (delay > reload)
        {
            GameObject g = Instantiate(bullet, transform.position, Quaternion.Euler(Vector3.up));
            // The bullet prefab needs a Spine component, which then homes on this target.
            g.GetComponent<Spine>().target = target;
            delay = 0;
            return true;
        }
        return false;
    }
}
