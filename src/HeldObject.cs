/*
 * Plays the held item's swing animation by setting the "attack" trigger on this object's Animator,
 * once per Miner swing.
 */
using UnityEngine;

public class HeldObject : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void Attack()
    {
        animator.SetTrigger("attack");
    }
}
