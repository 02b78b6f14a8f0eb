/*
 * Owns the player's Inventory and exposes it through a static instance so crafting, slots and
 * other scripts can change it without references. It loads the inventory from a JSON file on
 * start, registers a save callback with SaveManager, and saves again on every panel refresh. Tab
 * opens or closes the panel and pauses the game, while A and D page through stacks.
 * clickedItemIndex is the selection shared by slots, the cursor and right-click crafting, with -1
 * meaning nothing is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;

public class PlayerInventory : MonoBehaviour
{
    public Inventory inventory;
    [SerializeField]
    GameObject inventoryPanel;

    public List<Sprite> blockPreviews;

    private string inventorySavePath;

    public static PlayerInventory instance;
    /// <summary>
    /// Current page of the panel; page p starts at stack p times the slot count.
    /// </summary>
    public int offset;
    public static int clickedItemIndex;
    // Start is called before the first frame update
    void Start()
    {
        clickedItemIndex = -1;
        instance = this;
        inventorySavePath = Overlord.saveDirectory + "/inventoryData.inventoryData";
        // A missing file or Overlord.OverwriteMode starts an empty inventory instead of loading.
        if(!File.Exists(inventorySavePath) || Overlord.OverwriteMode)
        {
            inventory = new Inventory();
        }
        else
        {
            LoadInventory();
        }
        SaveManager.Register(SaveInventory);
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Closing the panel returns every grid ingredient to the inventory, so crafting contents
        // never outlive the open panel.
        if (Input.GetKeyDown("tab") && Spawner.finishedLoading)
        {
            if (inventoryPanel.activeSelf)
            {
                inventoryPanel.SetActive(false);
                ClearCrafting();
                Overlord.Resume();
            }
            else
            {
                inventoryPanel.SetActive(true);
                RefreshInventory();
                Overlord.Pause(false);
            }
        }

        // Right-click with a selection moves one copy of that stack to the crafting grid.
        if (Input.GetMouseButtonDown(1) && clickedItemIndex != -1)
        {
            ToCrafting();
        }
            

        if (Input.GetKeyDown("a") && inventoryPanel.activeSelf)
        {
            ChangeOffset(-1);
        }
        if (Input.GetKeyDown("d") && inventoryPanel.activeSelf)
        {
            ChangeOffset(1);
        }
        
    }

    private void SaveInventory()
    {
        string data = JsonUtility.ToJson(inventory);
        File.WriteAllText(inventorySavePath, data);
    }

    private void LoadInventory()
    {
        string data = File.ReadAllText(inventorySavePath);
        inventory = JsonUtility.FromJson<Inventory>(data);
    }

    public void RefreshInventory()
    {
        InventorySlot[] slots = inventoryPanel.GetComponentsInChildren<InventorySlot>();
        // Slots are cleared first so those past the last stack show as empty.
        foreach (InventorySlot i in slots)
        {
            i.item = null;
            i.quantity = 0;
        }
        if (inventory.items.Count > 0)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                InventorySlot slot = slots[i];
                // Stack index for this slot: with 12 slots, page 1 puts stack 12 in the first
                // slot.
                int invIndex = slots.Length * offset + i;
                string item = inventory.GetItem(invIndex);
                if (item != null)
                {
                    slot.item = item;
                    // Quantity counts every copy of the name, which is the length of its run.
                    slot.quantity = inventory.Quantity(item);
                }
            }
        }
        foreach (InventorySlot i in slots)
        {
            i.sprite = GetBlockPreview(i.item);
            i.Refresh();
        }
        GameObject hotkeysDisp = inventoryPanel.GetComponent<InventoryDisplay>().hotkeysDisp;
        // Only the first page shows the hotkeys, matching the keys 1 to 9 that Miner maps to
        // stacks 0 to 8.
        if (offset == 0)
        {
            hotkeysDisp.SetActive(true);
        }
        else
        {
            hotkeysDisp.SetActive(false);
        }
        // Every refresh writes the inventory to disk, so any change followed by a refresh is
        // saved.
        SaveInventory();
    }

    public Sprite GetBlockPreview(string name)
    {
        // Linear search by sprite name; returns null when no preview matches.
        foreach (Sprite s in blockPreviews)
        {
            if (s.name == name)
            {
                return s;
            }
        }
        return null;
    }

    public void AddItem(string name)
    {
        inventory.AddItem(name);
    }

    public void RemoveItem(string name)
    {
        inventory.RemoveItem(name);
    }

    public string GetItem(int index)
    {
        return inventory.GetItem(index);
    }

    public int GetItemCount()
    {
        return inventory.ItemCount();
    }

    public static int Quantity(string item)
    {
        return instance.inventory.Quantity(item);
    }

    public static void StaticRefresh()
    {
        instance.RefreshInventory();
    }

    public static void StaticAddItem(string name)
    {
        instance.inventory.AddItem(name);
    }

    public static void StaticRemoveItem(string name)
    {
        instance.inventory.RemoveItem(name);
    }

    public static void ClearCrafting()
    {
        // Each RemoveLatest returns one item and refreshes, so the grid empties back into the
        // inventory in reverse order of adding.
        while(CraftingManager.Cnt() > 0)
        {
            CraftingManager.RemoveLatest();
        }
    }

    void OnApplicationQuit()
    {
        // Grid items live only in CraftingManager's static list, so returning them here lets the
        // refresh inside RemoveLatest save them.
        ClearCrafting();
    }

    public void ChangeOffset(int howMuch)
    {
        offset += howMuch;
        if (offset < 0)
        {
            offset = 0;
        }
        // Pages are taken as 12 stacks long. With 24 stacks, moving to page 2 gives 24 >= 24 and
        // steps back to page 1; the first page stays even when empty.
        if(offset > 0 && offset*12 >= inventory.ItemCount())
        {
            offset--;
        }
        RefreshInventory();
    }

    public static bool ContainsItem(string i)
    {
        return instance.inventory.Quantity(i) > 0;
    }

    public static int indexOf(string item)
    {
        // Returns the first stack index whose name matches, or -1.
        for(int i = 0; i < instance.inventory.ItemCount(); i++)
        {
            if(instance.inventory.GetItem(i) == item)
            {
                return i;
            }
        }
        return -1;
    }

    public void SwapClicked(int index)
    {
        inventory.SwitchItems(index, clickedItemIndex);
        RefreshInventory();
    }

    public void ToCrafting()
    {
        if(clickedItemIndex == -1)
        {
            return;
        }
        // The copy is removed only when the grid accepts it; the selection is cleared either way.
        if (CraftingManager.AddItemToCrafting(inventory.GetItem(clickedItemIndex)))
        {
            RemoveItem(inventory.GetItem(clickedItemIndex));
        }
        clickedItemIndex = -1;
        RefreshInventory();
    }

    public static void AddItemToCrafting(string item)
    {
        // Same transfer as ToCrafting but by name; it refreshes even when the grid is full.
        if (CraftingManager.AddItemToCrafting(item))
        {
            instance.RemoveItem(item);
        }
        StaticRefresh();
    }


}
