using UnityEngine;

public class TriggerDamager : MonoBehaviour
{

    public int damage;

    public bool destroyOnHit;

    // Start is called before the first frame update
    void Start()
    {
                
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider coll) {
        Player p = coll.gameObject.GetComponentInChildren<Player>();
        if (p != null)
        {
            p.Damage(damage);
        }
        // With destroyOnHit set, any trigger removes the object, not only the player.
        if (destroyOnHit)
        {
            Destroy(gameObject);
        }
    }
}
