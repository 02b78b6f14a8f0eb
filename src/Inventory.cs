/*
 * Stores the inventory as a flat list of item names in which copies of a name sit next to each
 * other. Each run of equal names is one stack, and stack indices count runs, not entries. The
 * class is JSON-serializable, so this list is what gets saved and loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable]
public class Inventory
{
    public List<string> items;
    public Inventory()
    {
        items = new List<string>();
        
    }

    public void AddItem(string item)
    {
        // Inserts right after the first matching copy so a name's copies stay contiguous; an
        // unseen name opens a new stack at the end.
        for(int i = 0; i < items.Count; i++)
        {
            if(items[i] == item)
            {
                items.Insert(i + 1, item);
                return;
            }
            
        }
        items.Add(item);
    }

    public void RemoveItem(string item)
    {
        // Removes only the first copy; a missing name leaves the list unchanged.
        items.Remove(item);
    }

    /// <summary>
    /// A method used for repeat crafting. This will remove a specified amount of items from the player's inventory.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    /// <param name="quantity">The amount to remove.</param>
    public void UseItems(string item, int quantity)
    {
        for(int i = 0; i < quantity; i++)
        {
            items.Remove(item);
        }
    }

    public int Quantity(string item)
    {
        int q = 0;
        foreach(string i in items)
        {
            if(i.Equals(item))
            {
                q++;
            }
        }
        return q;
    }

    public string GetItem(int index)
    {
        int rawIndex = GetRawIndex(index);
        if(rawIndex == -1)
        {
            return null;
        }
        return items[rawIndex];
    }

    public int GetRawIndex(int index)
    {
        // Maps a stack index to the list position where that run starts: [dirt, dirt, stone, wood]
        // gives 0→0, 1→2, 2→3 and 3→-1.
        if (items.Count <= 0)
        {
            return -1;
        }
        int cnt = 1;
        int rI = 0;
        if(items.Count == 1)
        {
            if (index == 0)
            {
                return 0;
            }
            return -1;
        }
        while (cnt <= index)
        {
            rI++;
            if (rI >= items.Count)
            {
                return -1;
            }
            if (items[rI] != items[rI - 1])
            {
                cnt++;
            }

        }
        return rI;
    }

    public int ItemCount()
    {
        int q = 0;
        // Counts runs: each change of name from the previous entry starts a new stack.
        string current = "bloonarius mcBloon";
        for(int i = 0; i < items.Count; i++)
        {
            if(items[i] != current)
            {
                q++;
                current = items[i];
            }
        }
        return q;
    }

    public void SwitchItems(int index1, int index2)
    {
        // Orders the two indices so index1's run comes first; equal indices leave the list
        // unchanged.
        if(index2 < index1)
        {
            int t = index1;
            index1 = index2;
            index2 = t;
        }
        if(index1 == index2)
        {
            return;
        }
        // Rebuilds the list as prefix, second run, runs in between, first run, then the rest.
        // Swapping stacks 0 and 2 of [a, a, b, c, c] gives [c, c, b, a, a].
        List<string> newList = new List<string>();
        int n = 0;
        int rIndex1 = GetRawIndex(index1);
        int rIndex2 = GetRawIndex(index2);
        for(; n < rIndex1; n++)
        {
            newList.Add(items[n]);
        }
        n = rIndex2;
        string nString = GetItem(index2);
        while (n < items.Count && items[n] == nString)
        {
            newList.Add(items[n]);
            n++;
        }
        n = GetRawIndex(index1 + 1);
        if(n == -1)
        {
            return;
        }
        if(n != rIndex2)
        {
            while(n < items.Count && n < rIndex2)
            {
                newList.Add(items[n]);
                n++;
            }
        }
        n = rIndex1;
        nString = GetItem(index1);
        // Stops at the first differing name; index2's run always follows index1's, so the scan
        // ends inside the list.
        while(items[n] == nString) 
        {
            newList.Add(items[n]);
            n++;
        }
        n = GetRawIndex(index2 + 1);
        if(n != -1)
        {
            while (n < items.Count)
            {
                newList.Add(items[n]);
                n++;
            }
        }
        items = newList;
    }

}
