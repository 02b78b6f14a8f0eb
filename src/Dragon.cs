/*
 * Keeps a Rigidbody dragon hovering, flies it horizontally toward the visible target until within
 * minDistance, and turns its body and head toward the target.
 */
using UnityEngine;

public class Dragon : Enemy
{
    Rigidbody body;
    [SerializeField] float floatHeight;
    [SerializeField] float speed = 5f;
    [SerializeField] float minDistance;
    [SerializeField] GameObject head;
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        body = GetComponent<Rigidbody>();
        // The head starts turned -90 degrees about its local y axis.
        head.transform.localRotation = Quaternion.Euler(0, -90, 0);
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        //while in the air, adjust to height
        float height = transform.position.y - GetHeight() + floatHeight;
        Vector3 pos = transform.position;
        if (GetHeight() > 0)
        {
            // GetHeight returns the world y, so height equals floatHeight, and each frame closes a
            // deltaTime share of the gap; y 2, floatHeight 6 and a 0.5 s frame rise 2.
            pos = (transform.position + (height - transform.position.y) * transform.up * Time.deltaTime);
            body.MovePosition(pos);
        }

        //move towards player
        Vector2 distance = new Vector2(Enemy.target.transform.position.x - transform.position.x, Enemy.target.transform.position.z - transform.position.z);
        if (CanSeeTarget(transform))
        {
            Vector3 dir = Enemy.target.transform.position - transform.position;
            dir = new Vector3(dir.x, 0, dir.z);
            // Beyond speed units away it moves at speed per second; closer, it covers the whole
            // offset per second.
            if (dir.magnitude > speed) {
                dir.Normalize();
                dir = dir * speed;
            }
            if (distance.magnitude > minDistance)
            {
                body.MovePosition(pos + (dir * Time.deltaTime));
            }
            LookAtPlayer(dir);
        } else if (distance.magnitude >= minDistance) {
            LookAtPlayer(Enemy.target.transform.position - transform.position);
        }
    }

    void LookAtPlayer(Vector3 dir) {
        Quaternion rot = Quaternion.LookRotation(dir);
        // Slerping 0.1 of the way each frame spreads the turn over several frames.
        body.MoveRotation(Quaternion.Slerp(transform.rotation, rot, 0.1f));
        head.transform.LookAt(Enemy.target.transform.position);
    }

    float GetHeight()
    {
        return transform.position.y;
    }
}
