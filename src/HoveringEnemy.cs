using UnityEngine;

public class HoveringEnemy : Enemy
{
    CharacterController body;
    
    [SerializeField] float speed = 5f;
    [SerializeField] float floatDist;
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        body = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        float height = transform.position.y - GetHeight() + floatDist;
        if (GetHeight() > 0)
        {
            // Body moves by (floatDist - groundDistance) per second, easing toward floatDist above
            // the ground; no ground hit means no height correction.
            body.Move((height - transform.position.y) * transform.up * Time.deltaTime);
        }
        
        if (CanSeeTarget(transform))
        {
            Vector3 dir = Enemy.target.transform.position - transform.position;
            // Farther than speed it moves speed units per second, and closer the full distance per
            // second, easing in.
            if (dir.magnitude > speed) {
                dir = dir.normalized * speed;
            }
            body.Move(dir * Time.deltaTime);
        }
    }

    float GetHeight()
    {
        RaycastHit hit;
        // Layer 2 (Ignore Raycast) and trigger colliders are skipped when measuring ground
        // distance.
        if (Physics.Raycast(transform.position, transform.up * -1, out hit, Mathf.Infinity, ~(1 << 2), QueryTriggerInteraction.Ignore))
        {
            return hit.distance;
        }
        return -1;
    }
}
