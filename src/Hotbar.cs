/*
 * Draws a five-slot strip of inventory previews every frame. The centre slot shows the item at
 * Miner's equipped index, and up to two items are shown on either side. Any slot whose index falls
 * outside the inventory is hidden, and every slot is hidden when the inventory is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hotbar : MonoBehaviour
{
    [SerializeField] private Image centerCell, plus1, plus2, minus1, minus2;
    [SerializeField] private GameObject player;
    private PlayerInventory inventory;
    private Miner miner;
    void Start()
    {
        miner = player.GetComponentInChildren<Miner>();
        inventory = player.GetComponent<PlayerInventory>();
    }

    // Update is called once per frame
    void Update()
    {
        if (inventory.GetItemCount()>0)
        {
            centerCell.enabled = true;
            int equippedIndex = miner.GetEquippedIndex();
            // The equipped index is used unchecked, so Miner is relied on to keep it between 0 and
            // GetItemCount() - 1.
            string name = inventory.GetItem(equippedIndex);
            Sprite sprite = inventory.GetBlockPreview(name);
            centerCell.sprite = sprite;
        }
        else
        {
            centerCell.enabled = false;
        }
        if (inventory.GetItemCount()>0)
        {
            // The left-side slots only need a lower bound: with equipped index 1, minus1 shows
            // index 0 and minus2 (index -1) is hidden.
            int minus1Index = miner.GetEquippedIndex() - 1;
            if (minus1Index >= 0)
            {
                minus1.enabled = true;
                string name = inventory.GetItem(minus1Index);
                Sprite sprite = inventory.GetBlockPreview(name);
                minus1.sprite = sprite;
            }
            else
            {
                minus1.enabled = false;
            }
            int minus2Index = miner.GetEquippedIndex() - 2;
            if (minus2Index >= 0)
            {
                minus2.enabled = true;
                string name = inventory.GetItem(minus2Index);
                Sprite sprite = inventory.GetBlockPreview(name);
                minus2.sprite = sprite;
            }
            else
            {
                minus2.enabled = false;
            }
            int plus1Index = miner.GetEquippedIndex() + 1;
            // The right-side slots are bounded by the item count: with 3 items and equipped index
            // 1, plus1 shows index 2 and plus2 (index 3) is hidden.
            if (plus1Index < inventory.GetItemCount())
            {
                plus1.enabled = true;
                string name = inventory.GetItem(plus1Index);
                Sprite sprite = inventory.GetBlockPreview(name);
                plus1.sprite = sprite;
            }
            else
            {
                plus1.enabled = false;
            }
            int plus2Index = miner.GetEquippedIndex() + 2;
            if (plus2Index < inventory.GetItemCount())
            {
                plus2.enabled = true;
                string name = inventory.GetItem(plus2Index);
                Sprite sprite = inventory.GetBlockPreview(name);
                plus2.sprite = sprite;
            }
            else
            {
                plus2.enabled = false;
            }
        }
        else
        {
            minus1.enabled = false;
            minus2.enabled = false;
            plus1.enabled = false;
            plus2.enabled = false;
            centerCell.enabled = false;
        }
    }
}
