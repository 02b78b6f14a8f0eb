/*
 * Holds dropped items as two parallel lists, where entry i of items pairs with entry i of
 * positions, along with an ID counter.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
//data for items the player drops
public class DropData
{
    public int nextID;
    public List<string> items = new List<string>();
    public List<Vector3> positions = new List<Vector3>();


    public DropData()
    {
        items.Clear();
        positions.Clear();
        nextID = 0;
    }

    /// <summary>
    /// Appends to both lists together so their indexes stay paired.
    /// </summary>
    public void Add(string item, Vector3 position)
    {
        items.Add(item);
        positions.Add(position);
    }
}
