/*
 * Steers a launched spine horizontally toward its target while its vertical velocity stays as it
 * is, and points it along its motion.
 */
using UnityEngine;

public class Spine : MonoBehaviour
{
    public Vector3 initVelocity;
    public Transform target;
    Rigidbody rb;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = initVelocity;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.LookRotation(rb.velocity);
        if (target == null)
        {
            Debug.Log("error");
            return;
        }
        Vector3 dir = (target.position - transform.position) * speed;
        dir = new Vector3(dir.x, 0, dir.z);
        // The scaled offset is capped at speed, so it homes at full speed unless within 1 unit;
        // speed 4 and 0.5 units away gives 2.
        float magnitude = Mathf.Clamp(dir.magnitude, 0, speed);
        dir = dir.normalized * magnitude;
        rb.velocity = new Vector3(dir.x, rb.velocity.y, dir.z);
    }
}
