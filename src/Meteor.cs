/*
 * Flies straight along its forward axis, and on its first collision or trigger hit it destroys
 * itself. If it hit a Block, it bombs the area around that block and adds five points of score.
 */
using UnityEngine;

public class Meteor : MonoBehaviour
{

    [SerializeField] float speed;

    private bool deleted;

    // Start is called before the first frame update
    void Start()
    {
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is overwritten every frame, so physics forces do not change the meteor's path.
        GetComponent<Rigidbody>().velocity = transform.forward * speed;
    }

    private void OnCollisionEnter(Collision coll)
    {
        Collide(coll.gameObject);
    }

    private void OnTriggerEnter(Collider coll)
    {
        Collide(coll.gameObject);
    }

    private void Collide(GameObject hitObj)
    {
        // Both collision and trigger events can arrive before Destroy takes effect, so this flag
        // makes sure a meteor is handled only once.
        if (deleted)
            return;

        Destroy(gameObject);

        Block hit = hitObj.GetComponentInParent<Block>();
        if (hit != null)
        {
            // The radius grows with difficulty: difficulty 6 gives 3 + 2 = 5, and Mathf.Min keeps
            // it at 6 or below.
            TerroristManager.Bomb(hit, Mathf.Min(3 + Overlord.difficulty / 3, 6));
        }
        ScoreManager.AddScore(5);
        deleted = true;
    }
}
