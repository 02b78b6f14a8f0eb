/*
 * A collectible drop that shows a half-size copy of its block's mesh and copies its position into
 * Overlord's drop save every frame. When a Player touches it, it adds its item to the inventory
 * and marks its save slot deleted.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour
{
    public string item;
    /// <summary>
    /// Index into Overlord.dropData's parallel items and positions lists, assigned by Overlord on
    /// spawn or load.
    /// </summary>
    public int ID;

    // Start is called before the first frame update
    void Start()
    {
        SetViewer();
    }

    // Update is called once per frame
    void Update()
    {
        Overlord.instance.dropData.positions[ID] = transform.position;
    }
    private void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.GetComponent<Player>())
        {
            PlayerInventory.StaticAddItem(item);
            Overlord.DeleteDrop(ID);
            Destroy(this.gameObject);
        }
    }
    private void SetViewer()
    {
        GameObject viewer = Instantiate(Miner.GetBlock(item).GetComponentInChildren<MeshUnifier>().meshRoot, transform.position, transform.rotation);
        viewer.transform.SetParent(transform);
        viewer.transform.localScale /= 2;
    }
}
