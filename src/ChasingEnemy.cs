/*
 * Drives a CharacterController enemy that applies its own vertical velocity for gravity, buoyancy
 * and jetpack jumps, and walks toward the target while it can see it. Entering the player's
 * trigger deals strength damage and switches to retreating. Leaving it switches to halting, and
 * after attackSpeed seconds of halting the enemy chases again.
 */
using UnityEngine;

public class ChasingEnemy : Enemy
{
    public CharacterController body;
    public float speed;
    public bool inWater;
    float Yvelocity;
    [SerializeField] Transform feet;
    bool jumping;
    [SerializeField] int strength;

    [SerializeField] float attackSpeed;
    [SerializeField] GameObject jetPackFlames;
    [SerializeField] Transform eyeballs;

    float haltTimer;

    State currentState;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        body = GetComponent<CharacterController>();
        currentState = State.chasing;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer only advances while halting, and is reset when halting begins and when chasing
        // resumes.
        if (currentState == State.halting) {
            haltTimer += Time.deltaTime;
        }
        if (haltTimer > attackSpeed) {
            haltTimer = 0;
            currentState = State.chasing;
        }

        base.Update();
        // In water vertical speed rises toward 3 at 10 per second; on land it falls toward -9.8
        // unless a jump is under way.
        if (inWater && Yvelocity < 3)
        {
            Yvelocity = Yvelocity + (Time.deltaTime * 10);
        }
        else if (!inWater && Yvelocity > -9.8f && !jumping)
        {
            Yvelocity = Yvelocity - (Time.deltaTime * 10);
        }
        body.Move(new Vector3(0, Yvelocity, 0) * Time.deltaTime);
        if (CanSeeTarget(eyeballs))
        {
            Move();
        }
    }

    void Move() {
        // Looking at a point level with itself keeps the enemy upright when the target is above or
        // below.
        Vector3 flatTarget = new Vector3(Enemy.target.transform.position.x, transform.position.y, Enemy.target.transform.position.z);
        transform.LookAt(flatTarget);
        Vector3 dif;
        // Both retreating and halting move away from the target.
        if (currentState == State.chasing) {
            dif = (Enemy.target.transform.position) - transform.position;
        } else {
            dif = transform.position - Enemy.target.transform.position;
        }
        // The step scales with the horizontal offset, so at speed 1 a target 10 units away gives
        // 10 units per second, slowing as it nears.
        body.Move(new Vector3(dif.x, 0, dif.z) * speed * Time.deltaTime);
        
        if (ShouldJump(dif))
        {
            jumping = true;
            // While jumping stays true gravity is paused, so the upward 5 holds until ShouldJump
            // fails.
            Yvelocity = 5;
            jetPackFlames.SetActive(true);
        } else {
            jetPackFlames.SetActive(false);
            jumping = false;
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        Player p = coll.gameObject.GetComponent<Player>();
        if (p != null)
        {
            p.Damage(strength);
            currentState = State.retreating;
        }
    }

    void OnTriggerExit(Collider coll) {
        Player p = coll.gameObject.GetComponent<Player>();
        if (p != null) {
            haltTimer = 0;
            currentState = State.halting;
        }
    }

    bool ShouldJump(Vector3 dir)
    {
        RaycastHit hit;
        // A jump needs something within 1 unit ahead at foot level, nothing within 2 units
        // overhead, that obstacle not being the player, and a grounded body.
        if (Physics.Raycast(feet.transform.position, new Vector3(dir.x, 0, dir.z), out hit, 1))
        {
            if (Physics.Raycast(transform.position, transform.up, 2)) {
                return false;
            }
            if (hit.transform.gameObject.GetComponent<Player>()) {
                return false;
            }
            return body.isGrounded;
        }
        return false;
    }

    public enum State
    {
        chasing = 1,
        retreating = 2,
        halting = 3,
    }
}
