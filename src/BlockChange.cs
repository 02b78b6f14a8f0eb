/*
 * Serializable edit log for one chunk, where each code reads "x/y/z/type/rotation" and exposed
 * keeps the chunk's visibility flag; it is saved as JSON and also loaded as structure templates.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlockChange
{
    public List<string> changeCodes = new List<string>();
    public bool exposed = false;

    /// <summary>
    /// Returns the index of the first code containing the "x/y/z" text of position, or -1 when none
    /// does.
    /// </summary>
    public int FindChangeToBlock(Vector3 position)
    {
        string code = position.x.ToString() + "/" + position.y.ToString() + "/" + position.z.ToString();
        for(int i = 0; i < changeCodes.Count;i++)
        {
            if (changeCodes[i].Contains(code))
            {
                return i;
            }
        }
        return -1;
    }
}
