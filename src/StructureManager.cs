/*
 * Finds an assigned text asset by name and parses it as a BlockChange, or returns null. Start must
 * run first to set the shared instance.
 */
using UnityEngine;

public class StructureManager : MonoBehaviour
{
    [SerializeField] private TextAsset[] structures;
    private static StructureManager instance;
    // Start is called before the first frame update
    public void Start()
    {
        instance = this;
    }

    public static BlockChange GetStructure(string name)
    {
        foreach(TextAsset ta in instance.structures)
        {
            if(ta.name == name)
            {
                return JsonUtility.FromJson<BlockChange>(ta.text);
            }
        }
        return null;
    }
}
