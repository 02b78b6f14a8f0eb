using UnityEngine;

public class Explody : MonoBehaviour
{
    bool deleted;
    // Start is called before the first frame update
    void Start()
    {
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider coll)
    {
        Player p = coll.gameObject.GetComponent<Player>();
        // Only explodes once: it deals 10 to the player and 20 to itself.
        if (p != null && !deleted)
        {
            p.Damage(10);
            GetComponent<Enemy>().Damage(20);
            deleted = true;
        }
    }
}
