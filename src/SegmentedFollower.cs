/*
 * Moves a body segment toward a point followDistance behind the segment it follows, and exposes
 * its Rigidbody velocity.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SegmentedFollower : MonoBehaviour
{
    [SerializeField] float speed = 1f;
    [SerializeField] float followDistance = 1.5f;
    [SerializeField] SegmentedFollower follow;
    public Vector3 Velocity;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (follow != null) {
            Vector3 targ = follow.transform.position + (-1 * followDistance * follow.transform.forward);
            rb.rotation = Quaternion.LookRotation(targ - transform.position);
            // Speed grows with distance to that point: at speed 1, 3 units away gives 3 units per
            // second, easing as it closes.
            rb.velocity = (transform.forward * speed) * Vector3.Distance(transform.position, targ);
        }
        // Updated every frame, also for a lead segment that has nothing to follow.
        Velocity = rb.velocity;
    }
}
