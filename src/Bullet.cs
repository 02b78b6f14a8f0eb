/*
 * Pushes a projectile along its forward axis every frame, damages a Player it enters and removes
 * itself on hitting a player or a block.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] int damage = 1;
    Rigidbody rb;

    bool deleted;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity = transform.forward * speed;
    }

    void OnTriggerEnter(Collider coll)
    {
        // Destroy takes effect at the end of the frame, so this flag stops further triggers in the
        // same frame from dealing damage again.
        if (deleted) {
            return;
        }
        
        Player p = coll.GetComponentInChildren<Player>();
        if (p != null)
        {
            p.Damage(damage);
            Destroy(gameObject);
            deleted = true;
        }

        if (coll.gameObject.GetComponent<BlockDetails>())
        {
            Destroy(gameObject);
            deleted = true;
        }
    }
}
