/*
 * Simulates water blocks with a fill level from 1 to 4, where the type name "water" plus the level
 * picks the block that is placed. Each block adds itself to a static list and ticks at random
 * intervals. A tick moves the water into an empty cell below, tops up partly filled water below,
 * lets a single unit soak into dirt, grass or clay, or shares water sideways with one neighbor.
 * While inside a trigger, water marks the player's mover and chasing enemies as in water and
 * pushes rigidbodies upward. OnTriggerExit and OnDisable clear those flags again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Water : MonoBehaviour
{

    [SerializeField] float density;

    private FirstPersonMovement person;
    /// <summary>
    /// Enemies are tracked so OnDisable can clear the flag on any that are still inside.
    /// </summary>
    private HashSet<ChasingEnemy> enemies = new HashSet<ChasingEnemy>();

    
    //water has a volume, this gets divvy'd up between the water sprites with index 0 being the pitiful trickle 
    //and 4 being a whole waterblock's worth of water
    public int amount = 0;

    /// <summary>
    /// Once false, WaterTick returns at once, and nothing in this class sets it to true again.
    /// </summary>
    public bool isExposed = true;

    
    // Start is called before the first frame update
    void Start()
    {
        blocks.Add(this);
        StartCoroutine(WaterSpreadRoutine());
    }

    IEnumerator WaterSpreadRoutine()
    {
        while (true) {
            // Random intervals from 0.25 to 1 second keep neighboring blocks from all ticking on
            // the same frame.
            yield return new WaitForSeconds(Random.Range(0.25f, 1));
            WaterTick();
        }
    }

    private void OnDestroy()
    {
        blocks.Remove(this);
    }

    private void OnTriggerStay(Collider coll)
    {
        FirstPersonMovement mover = coll.gameObject.GetComponent<FirstPersonMovement>();
        if (mover != null)
        {
            // Only the last player mover is remembered, for OnDisable.
            person = mover;
            person.inWater = true;
        }

        Rigidbody rb = coll.gameObject.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Pushes upward only while rising slower than density. With a density of 2 the force
            // is 30 per trigger-stay call.
            if (rb.velocity.y < density)
            {
                rb.AddForce(new Vector3(0, density * 15f, 0));
            }
        }


        ChasingEnemy enemy = coll.gameObject.GetComponent<ChasingEnemy>();
        if (enemy != null)
        {
            enemy.inWater = true;
            enemies.Add(enemy);
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        FirstPersonMovement mover = coll.gameObject.GetComponent<FirstPersonMovement>();
        if (mover != null)
        {
            mover.inWater = false;
        }

        ChasingEnemy enemy = coll.gameObject.GetComponent<ChasingEnemy>();
        if (enemy != null)
        {
            enemy.inWater = false;
            enemies.Remove(enemy);
        }
    }

    /// <summary>
    /// Clears the in-water flags of the last person seen and the enemies still inside when the block goes.
    /// </summary>
    private void OnDisable()
    {
        if (person != null)
        {
            person.inWater = false;
        }
        foreach (ChasingEnemy enemy in enemies)
        {
            if (enemy != null)
            {
                enemy.inWater = false;
            }
        }
        enemies.Clear();
    }


    private void WaterTick()
    {

        if (!isExposed)
        {
            return;
        }

        Block me = GetComponentInParent<Block>();
        if (me == null)
        {
            return;
        }

        Vector3[] directions = {
            new Vector3(0, 0, 1),
            new Vector3(1, 0, 0),
            new Vector3(0, 0, -1),
            new Vector3(-1, 0, 0)
        };

        //Am I even floating in air, if so fall DOWN

        Block me_bottom = me.GetAdjacent(new Vector3(0, -1, 0));
        if (me_bottom == null)
        {
            // Having no cell below means the edge of the map, so the water is removed.
            me.Mine(); //fall off the map
            return;
        }
        else
        {
            if (!me_bottom.gameObject.activeSelf)
            {
                // An inactive block below counts as empty. The same water type is placed there,
                // and this block is mined, which moves it down one cell.
                me_bottom.Place(me.typeName);
                me.Mine(); //flow downwards
                return;
            }
            else
            {

                // Water below that is not full takes water from this block first, before any
                // sideways spreading.
                if (me_bottom.GetComponentInChildren<Water>() && me_bottom.GetComponentInChildren<Water>().amount < 4)
                {
                    I_Refill_The_Water(me, me_bottom);
                    return;
                } else
                {
                    if (amount == 1)
                    {
                        // A single unit resting on dirt, grass or clay turns the block below into
                        // clay and disappears.
                        if (me_bottom.typeName == "dirt" || me_bottom.typeName == "grass" || me_bottom.typeName == "clay")
                        {
                            me_bottom.Place("clay");
                            me.Mine();
                            return; //absorbed
                        }
                    }
                }

            }
        }


        // Spread!
        foreach (Vector3 d in directions)
        {
            Block spot = me.GetAdjacent(d);

            if (spot == null)
            {
                continue;
            }

            // Empty neighbors count as a volume of 0, while solid blocks that are not water are
            // skipped.
            int blockvolume = 0;

            if (spot.gameObject.activeSelf) {
                if (spot.GetComponentInChildren<Water>())
                {
                    blockvolume += spot.GetComponentInChildren<Water>().amount;
                } else
                {
                    continue;
                }
            }

            // Integer division halves the difference: 4 against 1 gives 1, leaving water3 here and
            // water2 there. A level of 1 next to an empty cell gives 0, so single units never
            // spread sideways.
            int halfgap = (amount - blockvolume) / 2;

            if (halfgap > 0)
            {
                me.Place("water" + (amount - halfgap));
                spot.Place("water" + (blockvolume + halfgap));
                // Only one neighbor is filled per tick, checked in the order +z, +x, -z, -x.
                return;
            }
        }



        // A tick that moved nothing marks this block as settled.
        isExposed = false; //there is nowhere for me to go
    }

    //if there is the ability to combine my water with the block below me, let's do it!
    private void I_Refill_The_Water(Block me, Block me_bottom)
    {


        // Pools both levels, for example 3 + 3 = 6: the block below becomes water4 and this one
        // keeps water2. With 1 + 2 = 3, this block is mined and the block below becomes water3.
        int bottomAmount = this.amount + me_bottom.GetComponentInChildren<Water>().amount;
        int waterLeft = 0;

        if (bottomAmount > 4)
        {
            waterLeft = bottomAmount - 4;
            bottomAmount = 4;
        }

        if (waterLeft > 0)
        {

            me.Place("water" + waterLeft);
            me_bottom.Place("water" + 4);

        } else
        {
            me.Mine();
            me_bottom.Place("water" + bottomAmount);
        }
    }

    /// <summary>
    /// Holds every Water that has started, and each one is removed again in OnDestroy.
    /// </summary>
    private static List<Water> blocks = new List<Water>();

}
