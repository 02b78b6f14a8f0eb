/*
 * Drives the player's hands each frame. It picks the equipped stack from the scroll wheel or keys
 * 1 to 9 and shows an interact prompt for the block under the crosshair. It mines or attacks while
 * the left button is held, places the equipped block on the right button, and triggers
 * interactables with E. Every action casts a 10-unit ray from this transform against buildLayers,
 * ignoring triggers. Mining and placing share one cooldown timer, and the static blocks list lets
 * GetBlock find prefabs by name for weapon stats, held meshes and the crosshair reset.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Miner : MonoBehaviour
{
    /// <summary>
    /// A float so that small scroll steps accumulate; it is truncated to a stack index when used.
    /// </summary>
    private float equippedValue = 1;
    [SerializeField]
    private float scrollSpeed = 2f;
    static List<GameObject> blocks;
    public List<GameObject> instanceBlocks;
    /// <summary>
    /// Name of the equipped stack, or the text "null" when the inventory is empty.
    /// </summary>
    private string equippedItem;
    private double itemCounter = 0;
    [SerializeField]
    GameObject equippedObjectViewer;
    private GameObject equippedObjectMeshes;
    [SerializeField]
    private LayerMask buildLayers;
    private PlayerInventory inventory;
    /// <summary>
    /// Time since the last swing or placement; actions wait until it exceeds cooldown.
    /// </summary>
    private float timeSinceLastAttack;
    private float cooldown;
    private static Miner instance;
    public LayerMask handLayer;
    public Rotator crosshairRotator;

    public TMP_Text interactableText;

    private string lastItemEquipped;

    public void Start()
    {
        equippedItem = "";
        blocks = instanceBlocks;
        // The inventory is found anywhere under this object's root.
        inventory = transform.root.gameObject.GetComponentInChildren<PlayerInventory>();
        instance = this;
    }

    void awake()
    {
        blocks = instanceBlocks;
    }

    /// <summary>
    /// Matches by GameObject name and returns null when no prefab has that name.
    /// </summary>
    public static GameObject GetBlock(string name)
    {
        foreach (GameObject i in blocks)
        {
            if (i.name == name)
            {

                return i;
            }
        }
        return null;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer advances before the pause check, so cooldowns keep running while paused. Once
        // the cooldown is done, the crosshair is reset to no rotation.
        timeSinceLastAttack += Time.deltaTime;
        if (timeSinceLastAttack > cooldown)
        {
            crosshairRotator.rot = new Vector3(0, 0, 0);
            crosshairRotator.gameObject.transform.rotation = Quaternion.identity;
        }

        if (Overlord.paused || Overlord.inInventory)
        {
            return;
        }

        if (inventory.GetItemCount() == 0)
        {
            equippedItem = "null";
        }
        else
        {
            equippedValue += Input.GetAxisRaw("Mouse ScrollWheel") * scrollSpeed;
            if (Input.GetKeyDown("1"))
            {
                equippedValue = 0;
            }
            if (Input.GetKeyDown("2"))
            {
                equippedValue = 1;
            }
            if (Input.GetKeyDown("3"))
            {
                equippedValue = 2;
            }
            if (Input.GetKeyDown("4"))
            {
                equippedValue = 3;
            }
            if (Input.GetKeyDown("5"))
            {
                equippedValue = 4;
            }
            if (Input.GetKeyDown("6"))
            {
                equippedValue = 5;
            }
            if (Input.GetKeyDown("7"))
            {
                equippedValue = 6;
            }
            if (Input.GetKeyDown("8"))
            {
                equippedValue = 7;
            }
            if (Input.GetKeyDown("9"))
            {
                equippedValue = 8;
            }
            // Scrolling and number keys wrap at both ends: with 3 stacks, a value reaching 3.0 or
            // key 9 becomes 0 and a value below 0 becomes 2.
            if (equippedValue >= inventory.GetItemCount())
            {
                equippedValue =  0;
            }
            if (equippedValue < 0)
            {
                equippedValue = inventory.GetItemCount() - 1;
            }
            equippedItem = inventory.GetItem((int)equippedValue);
        }

        RaycastHit inter;
        // Shows the Interactable message of a block under the crosshair, and clears the text when
        // the ray hits anything else or nothing.
        if (Physics.Raycast(transform.position, transform.forward, out inter, 10f, buildLayers, QueryTriggerInteraction.Ignore))
        {
            Block b = inter.transform.gameObject.GetComponentInParent<Block>();
            
            if(b != null)
            {
                
                Interactable i = b.transform.gameObject.GetComponentInChildren<Interactable>();
                if (i != null)
                {
                    interactableText.text = i.interactMessage;
                }
                else
                {
                    interactableText.text = "";
                }
            }
            else
            {
                interactableText.text = "";
            }
        }
        else
        {
            interactableText.text = "";
        }

        SwitchEquippedItem();
        // Held buttons act every frame; the cooldown check inside Mine and Place limits the rate.
        if (Input.GetMouseButton(0))
        {
            Mine();
        }
        if (Input.GetMouseButton(1) && equippedItem != "null")
        {
            Place();
        }

        if (Input.GetKeyDown("e"))
        {
            RaycastHit interaction;
            if (Physics.Raycast(transform.position, transform.forward, out interaction, 10f, buildLayers, QueryTriggerInteraction.Ignore))
            {
                // E looks for an Interactable under the object the ray hit.
                Interactable i = interaction.transform.gameObject.GetComponentInChildren<Interactable>();
                if (i != null)
                {
                    i.Action.Invoke();
                }
            }
        }
    }

    private void Place()
    {
        RaycastHit hit;
        if (timeSinceLastAttack > cooldown)
        {
            if (Physics.Raycast(transform.position, transform.forward, out hit, 10f, buildLayers, QueryTriggerInteraction.Ignore))
            {

                Block b = hit.transform.gameObject.GetComponentInParent<Block>();
                if (b != null)
                {
                    Vector3 n = hit.normal;
                     
                    // The hit face's normal picks the neighbouring cell, which must exist and be
                    // clear.
                    Block ad = b.GetAdjacent(n);
                    if (ad != null && ad.IsCellClear())
                    {
                        inventory.RemoveItem(equippedItem);
                        // Faces the new block toward the player with yaw snapped to the nearest 90
                        // degrees. A yaw of 130 gives (130 + 45) / 90 = 1, so 90; a yaw of 350
                        // gives 4, so 360.
                        Quaternion lookRot = Quaternion.LookRotation(transform.position - ad.transform.position);
                        int deg = ((int)lookRot.eulerAngles.y + 45) / 90;
                        deg *= 90;
                        ad.Place(equippedItem, deg);
                        timeSinceLastAttack = 0;
                        // Placing uses a fixed 0.25 s base, cut 5% per mining upgrade; two
                        // upgrades give 0.25 × 0.9025 ≈ 0.226 s.
                        cooldown = 0.25f * Mathf.Pow(0.95f, UpgradeManager.GetUpgradeAmount("mining"));
                        UpdateCrosshair();
                    }

                }

            }
        }
    }

    private void UpdateCrosshair()
    {
        crosshairRotator.transform.rotation = Quaternion.Euler(0, 0, 0);
        crosshairRotator.gameObject.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The y value is 90 divided by the cooldown, so 0.25 s gives 360; Update zeroes it once
        // the cooldown ends.
        crosshairRotator.rot = new Vector3(0, 90 / cooldown, 0);
    }

    private void Mine()
    {
        Vector3 weaponStats;

        // Bare hands use (1, 0, 1). In these stats x is damage and z is the base cooldown in
        // seconds.
        if(equippedItem == "null")
        {
            weaponStats = new Vector3(1, 0f, 1f);
        }
        else
        {
            weaponStats = GetBlock(equippedItem).GetComponent<Weapon>().GetStats();
        }

        // The cooldown is set and the swing plays even when the ray hits nothing.
        if (timeSinceLastAttack > cooldown)
        {
            timeSinceLastAttack = 0;
            cooldown = weaponStats.z * Mathf.Pow(0.95f, UpgradeManager.GetUpgradeAmount("mining"));
            equippedObjectViewer.GetComponent<HeldObject>().Attack();

            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, 10f, buildLayers, QueryTriggerInteraction.Ignore))
            {
                Block b = hit.transform.gameObject.GetComponentInParent<Block>();
                if (b != null)
                {
                    Dense d = b.GetComponentInChildren<Dense>();
                    if(d != null)
                    {
                        // Scales this swing's cooldown by the block's Dense multiplier.
                        cooldown *= d.multiplier;
                    }
                    b.Mine();
                    // When alternate has text it replaces the drop, and "none" drops nothing;
                    // otherwise the block's own type is dropped.
                    string alt = b.GetComponentInChildren<BlockDetails>().alternate;
                    if(alt.Length > 0)
                    {
                        if(alt != "none")
                        {
                            inventory.AddItem(alt);
                        }
                    }
                    else
                    {
                        inventory.AddItem(b.typeName);
                    }
                    // Each mined block scores one point.
                    ScoreManager.AddScore(1);
                } 
                else
                {
                    Enemy e = hit.transform.gameObject.GetComponent<Enemy>();
                    if(e != null)
                    {
                        // Damage grows 10% per damage upgrade: x = 5 with 3 upgrades deals 6.5.
                        e.PlayerDamage((weaponStats.x * ((UpgradeManager.GetUpgradeAmount("damage")) * 0.1f + 1)));
                    }
                }

                
                UpdateCrosshair();
            }


        }
    }

    private void SwitchEquippedItem()
    {
        if (equippedItem == "null")
        {
            equippedObjectViewer.gameObject.SetActive(false);
            return;
        }
        else
        {
            equippedObjectViewer.gameObject.SetActive(true);
        }

        // The held model is rebuilt only when the equipped name changes.
        if(equippedItem == lastItemEquipped)
        {
            return;
        }
        lastItemEquipped = equippedItem;
        // Clones the prefab's mesh root under the viewer at quarter scale and moves every part to
        // the Hand layer.
        GameObject item = GetBlock(equippedItem).GetComponentInChildren<MeshUnifier>().meshRoot;
        Destroy(equippedObjectMeshes);
        equippedObjectMeshes = Instantiate(item, equippedObjectViewer.transform.position, equippedObjectViewer.transform.rotation);
        equippedObjectMeshes.transform.SetParent(equippedObjectViewer.transform);
        equippedObjectMeshes.transform.localScale /= 4;
        foreach(Transform t in equippedObjectMeshes.GetComponentsInChildren<Transform>())
        {
            t.gameObject.layer = LayerMask.NameToLayer("Hand");
        }
    }

    public int GetEquippedIndex()
    {
        // Truncates the float index to the stack index in use.
        return (int)equippedValue;
    }

    public static string GetEquippedItemName()
    {
        // Returns the text "null" when nothing is equipped.
        return instance.equippedItem;
    }


}
