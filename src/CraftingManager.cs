/*
 * Holds a crafting grid of up to five item names taken from the player's inventory and matches it
 * against a recipe table every frame. To match, the grid is sorted into a comma-joined key and
 * looked up in a combined recipe dictionary. The stored "name/count" result is shown on screen. E
 * grants it, and Shift+E repeat-crafts by refilling the grid from the inventory. Grid items move
 * to and from the inventory through the static PlayerInventory wrappers, so that component's
 * instance must exist before any craft or removal. Each recipe is also filed into a per-category
 * book for indexed browsing.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CraftingManager : MonoBehaviour
{
    /// <summary>
    /// Grid contents in the order they were added. The list is static so inventory slots and
    /// PlayerInventory can change it without a reference to this component.
    /// </summary>
    private static List<string> items = new List<string>();
    private static int maxItems = 5;
    private static TMP_Text display;
    [SerializeField]
    private TMP_Text itemsDisplayText, craftedItemText;
    /// <summary>
    /// Every recipe keyed by its sorted, comma-joined ingredient list, with values such as
    /// "planks/2"; recipeBooks holds the same entries split by category.
    /// </summary>
    private static Dictionary<string, string> craftingRecipes;
    private static Dictionary<string, Dictionary<string, string>> recipeBooks;

    void Start()
    {
        display = itemsDisplayText;
        // Builds the recipe tables before the first Update, which reads them through
        // CraftingResult every frame.
        Recipize();
    }

    // Update is called once per frame
    void Update()
    {
        string txt = string.Empty;
        foreach(string i in items)
        {
            txt += i + "\n";
        }
        display.text = txt;
        
        // Re-evaluated every frame, so adding or removing a grid item updates the preview at once.
        string[] r = CraftingResult();
        if (r != null)
        {
            // For a grid holding only "wood" this shows "planks x2".
            craftedItemText.text = r[0] + " x" + r[1];
            if (Input.GetKeyDown("e"))
            {
                if(Input.GetKey("left shift"))
                {
                    RepeatCraft();
                }
                else
                {
                    Craft();
                }
            }
        }
        else
        {
            craftedItemText.text = "Invalid";
        }

        if(Input.GetKeyDown("q"))
        {
            RemoveLatest();
        }
    }

    /// <summary>
    /// Returns false without adding when the grid already holds maxItems entries; callers take the
    /// item out of the inventory only on true.
    /// </summary>
    public static bool AddItemToCrafting(string name)
    {
        if (items.Count < maxItems)
        {
            items.Add(name);
            return true;
        }
        return false;
    }

    public static void RemoveLatest()
    {
        if(items.Count > 0)
        {
            // Last in, first out: Q and ClearCrafting return the most recently added ingredient
            // first, and the refresh makes the returned copy appear in the panel.
            string b = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            PlayerInventory.StaticAddItem(b);
            PlayerInventory.StaticRefresh();
        }
    }

    public static void Craft()
    {
        string[] _out = CraftingResult();
        if(_out != null)
        {
            // The count is the text after the slash. One craft consumes the whole grid:
            // "planks,planks,planks" clears three planks and adds "stairs" twice.
            int c = int.Parse(_out[1]);
            items.Clear();
            for(int i = 0; i < c; i++)
            {
                PlayerInventory.StaticAddItem(_out[0]);
            }
            PlayerInventory.StaticRefresh();
        }
    }

    /// <summary>
    /// Gets the amount of recipes in the requested category.
    /// </summary>
    /// <param name="category">The category to investigate.</param>
    /// <returns>The amount of recipes in the requested category.</returns>
    public static int RecipeCount(string category = "all")
    {
        // "all" counts the combined table. Any other name indexes recipeBooks directly, so an
        // unknown category throws KeyNotFoundException instead of returning zero.
        if (category == "all")
        {
            return craftingRecipes.Count;
        }
        return recipeBooks[category].Count;
    }

    public void RepeatCraft()
    {
        string[] _out = CraftingResult();
        if (_out != null)
        {
            int c = int.Parse(_out[1]);
            List<string> newKeep = new List<string>();
            // A grid entry is kept only if the inventory still holds a copy, and that copy is
            // taken out. This refills the grid for the next craft, while entries with no spare
            // copy drop out.
            for (int i = 0; i < items.Count; i++)
            {
                string itemName = items[i];
                if(PlayerInventory.ContainsItem(itemName))
                {
                    PlayerInventory.StaticRemoveItem(itemName);
                    newKeep.Add(itemName);
                }    
            }
            items = newKeep;
            // The output is added once per counted unit, as in Craft.
            for (int i = 0; i < c; i++)
            {
                PlayerInventory.StaticAddItem(_out[0]);
            }
            PlayerInventory.StaticRefresh();
        }
    }

    private static string[] CraftingResult()
    {
        string item = string.Empty;
        // Sorting makes the key independent of the order ingredients were added. The unsorted copy
        // is restored afterwards so RemoveLatest still returns the last added item.
        List<string> keep = new List<string>(items);
        items.Sort();
        foreach (string i in items)
        {
            item += i + ",";
        }
        items = keep;
        // Drops the trailing comma: "planks,planks,stick,stick," becomes
        // "planks,planks,stick,stick", which maps to ["pickaxe", "1"].
        if (item.Length > 0)
        {
            item = item.Substring(0, item.Length - 1);
        }
        // No match returns null, which Update shows as "Invalid" and Craft ignores.
        if (craftingRecipes.ContainsKey(item))
        {
            return craftingRecipes[item].Split('/');
        }
        return null;
    }

    /// <summary>
    /// Gets the "index"th recipe from the requested category. If the index is invalid, this function will return null.
    /// If there is a valid recipe at the specific index, it will return an array with two strings describing the recipe. Component 0 is the input, component 1 is the output.
    /// </summary>
    /// <param name="index">The index of the crafting recipe.</param>
    /// <param name="category">The category to search.</param>
    /// <returns>An array with two strings describing the recipe. Component 0 is the input, component 1 is the output.</returns>
    public static string[] GetRecipe(int index, string category = "all")
    {
        Dictionary<string, string> searchDict;
        if(category == "all")
        {
            searchDict = craftingRecipes;
        }
        else
        {
            searchDict = recipeBooks[category];
        }
        // Indexes outside 0 to Count-1 return null.
        if(index >= searchDict.Count || index < 0)
        {
            return null;
        }
        string[] res = new string[2];
        string[] keyArr = new string[searchDict.Count];
        string[] valueArr = new string[searchDict.Count];
        // Keys and Values enumerate in matching order, so the same index pairs each ingredient key
        // with its "name/count" result.
        searchDict.Keys.CopyTo(keyArr, 0);
        searchDict.Values.CopyTo(valueArr, 0);
        res[0] = keyArr[index];
        res[1] = valueArr[index];
        return res;
    }

    private void Recipize()
    {
        // Both tables are rebuilt from scratch. Each key must list its ingredients in sorted order
        // or CraftingResult can never produce it, and adding the same key twice throws from
        // Dictionary.Add.
        craftingRecipes = new Dictionary<string, string>();
        recipeBooks = new Dictionary<string, Dictionary<string, string>>();

        AddRecipe("wood", "planks/2", "basics");
        AddRecipe("palm wood", "planks/1", "basics");
        AddRecipe("planks", "stick/3", "basics");
        AddRecipe("pebble,pebble,pebble,pebble,pebble", "stone/1", "basics");
        AddRecipe("stone,stone", "stone slab/2", "construction");
        AddRecipe("stone slab,stone slab", "ramp/1", "construction");
        AddRecipe("planks,planks,planks,planks", "platform/16","construction");
        AddRecipe("planks,planks,planks", "stairs/2", "construction");
        AddRecipe("planks,planks,stick,stick", "pickaxe/1", "tools");
        AddRecipe("stick,stick,stick,stick", "frame/1", "construction");
        AddRecipe("stick,stone,stone", "mace/1", "tools");
        AddRecipe("metal,metal,metal", "beam/2", "basics");
        AddRecipe("beam,beam,beam,beam", "truss/1", "construction");
        AddRecipe("beam,metal,stick", "sword/1", "tools");
        AddRecipe("metal,stick,wires", "torch/2", "basics");
        AddRecipe("gold,metal,wires,wires", "processor/1", "machines");
        AddRecipe("leaves,leaves,leaves,leaves,leaves", "dirt/1", "other");
        AddRecipe("beam,metal,processor,wires,wires", "extracter/1", "machines");
        AddRecipe("beam,metal,processor,torch,wires", "score pump/1", "machines");
        AddRecipe("beam,fan,processor,truss,wires", "turbine/1", "machines");
        AddRecipe("beam,leaves,processor,truss,wires", "biofuel plant/1", "machines");
        AddRecipe("beam,processor,qubit,truss,wires", "reactor/1", "machines");
        AddRecipe("battery,beam,gold,metal,wires", "electric sword/1", "tools");
        AddRecipe("battery,beam,gold,gold,gold", "gold pick/1", "tools");
    }

    private void AddRecipe(string costs, string results, string category = "default")
    {
        // A category's book is created on its first recipe; every recipe also goes into the
        // combined table that crafting matches against.
        if (recipeBooks.ContainsKey(category))
        {
            recipeBooks[category].Add(costs, results);
        }
        else
        {
            recipeBooks.Add(category, new Dictionary<string, string>());
            recipeBooks[category].Add(costs, results);
        }
        craftingRecipes.Add(costs, results);
    }

    public static int Cnt()
    {
        // Lets PlayerInventory.ClearCrafting loop until the grid is empty.
        return items.Count;
    }

}
