/*
 * One cell of the inventory panel, filled by PlayerInventory.RefreshInventory with a stack's name,
 * count and sprite. The first click selects a stack through the shared clickedItemIndex, and a
 * second click swaps it with the selected one.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
    [SerializeField]
    TMP_Text nameText, qText;
    [SerializeField]
    Image Sprite;
    public Sprite sprite;
    public string item;
    public int quantity;

    public void Refresh()
    {
        // An emptied slot blanks its text and sprite but keeps its place in the panel.
        if(quantity == 0)
        {
            nameText.text = string.Empty;
            qText.text = string.Empty;
            Sprite.enabled = false;
            return;
        }
        gameObject.SetActive(true);
        nameText.text = item;
        qText.text = "x" + quantity.ToString();
        Sprite.sprite = sprite;
        Sprite.enabled = true;

    }

    public void AddToCrafting()
    {
        // One copy leaves the inventory only when the grid accepts it.
        if (CraftingManager.AddItemToCrafting(item))
        {
            PlayerInventory.StaticRemoveItem(item);
            PlayerInventory.StaticRefresh();
        }
    }

    public void OnClick()
    {
        Debug.Log("clicked on item " + PlayerInventory.indexOf(item));
        if(PlayerInventory.clickedItemIndex == -1)
        {
            PlayerInventory.clickedItemIndex = PlayerInventory.indexOf(item);
        }
        else
        {
            // A second click swaps the two stacks and clears the selection. Clicking the selected
            // slot again swaps a stack with itself, which SwitchItems ignores.
            int otherIndex = PlayerInventory.indexOf(item);
            PlayerInventory.instance.SwapClicked(otherIndex);
            PlayerInventory.clickedItemIndex = -1;
        }
    }
}
