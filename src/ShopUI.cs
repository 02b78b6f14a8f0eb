/*
 * Drives the crafting recipe list through static state on RecipeDisplayManager: page offset,
 * category and a craftable-only flag. Each RecipeDisplay row reads that state every frame to show
 * one recipe from CraftingManager, and RecipeCategoryButton tints itself when its category is
 * selected. A recipe arrives as two strings, a comma-separated ingredient list and a "name/count"
 * result.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RecipeCategoryButton : MonoBehaviour
{
    private Image img;
    [SerializeField] private string category;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (category== RecipeDisplayManager.category)
        {
           img.color = new Color(0.21220f,1.0f,0.5441f); 
        }
        else
        {
           img.color = new Color(0.62890f,1.0f,0.5896f); 
        }
    }
}
public class RecipeDisplay : MonoBehaviour
{
    /// <summary>
    /// Position of this row within the page; in all-recipes mode the recipe shown is offset +
    /// index.
    /// </summary>
    public int index;
    [SerializeField] TMP_Text nameText, costText, buttonText;
    [SerializeField] Image img;
    [SerializeField] GameObject toggle;
    /// <summary>
    /// Ingredient names of the shown recipe, set in Update and reused by Craft and PlayerCanCraft.
    /// </summary>
    private string[] items;
    public void Craft()
    {
        if (PlayerCanCraft())
        {
           // The crafting slots are emptied first, so only this recipe's ingredients are in them
           // when CraftingManager crafts.
           PlayerInventory.ClearCrafting();
           foreach (var item in items)
           {
               PlayerInventory.AddItemToCrafting(item);
           }
           CraftingManager.Craft();
        } 
    }
    private void Update()
    {
        string[] components = null;
        if (RecipeDisplayManager.craftableMode)
        {
            // In craftable mode, n is 1-based, so row 0 on the first page shows the first
            // craftable recipe.
            components = CraftingManager.GetRecipe(GetNthCraftableRecipe(index+RecipeDisplayManager.offset+1),RecipeDisplayManager.category);
        }
        else
        {
            components = CraftingManager.GetRecipe(index+RecipeDisplayManager.offset,RecipeDisplayManager.category);
        }
        if (components == null)
        {
            toggle.SetActive(false);
            return;
        }
        toggle.SetActive(true);
        // A result string "Planks/4" is shown as "Planks x4".
        nameText.text = components[1].Split("/")[0] + " x" + components[1].Split("/")[1];
        string itemlist = "";
        // items must be set here, before PlayerCanCraft, because GetNthCraftableRecipe overwrites
        // it while scanning.
        items = components[0].Split(",");
        foreach (var item in items)
        {
            itemlist += item;
            itemlist += "\n";
        }
        costText.text = itemlist;
        if (PlayerCanCraft())
        {
            buttonText.color = Color.white;
        }
        else
        {
            buttonText.color = Color.red;
        } 
        img.sprite = PlayerInventory.instance.GetBlockPreview(components[1].Split("/")[0]);
    }
    /// <summary>
    /// Scans the recipes in order, counting the craftable ones. Example: with n = 2 and recipes 0
    /// and 2 craftable, the loop stops at i = 3 and returns 2; it returns -1 when fewer than n are
    /// craftable.
    /// </summary>
    private int GetNthCraftableRecipe(int n)
    {
        int cnt=0;
        int i=0;
        while (cnt<n && i<CraftingManager.RecipeCount(RecipeDisplayManager.category))
        {
            items = CraftingManager.GetRecipe(i,RecipeDisplayManager.category)[0].Split(",");
            if (PlayerCanCraft())
            {
                cnt++;
            }
            i++;
        }
        if (cnt != n)
        {
            return -1;
        }
        return i-1;
    }
    private bool PlayerCanCraft()
    {
        // Ingredients are checked as a multiset: each inventory item removes at most one matching
        // entry, so "wood,wood" needs two woods.
        List<string> needed = new List<string>(items);
        foreach (var item in PlayerInventory.instance.inventory.items)
        {
            if (needed.Contains(item))
            {
                needed.Remove(item);
            }
        }
        if (needed.Count == 0)
        {
            return true;
        }
        return false;
    }
}
public class RecipeDisplayManager : MonoBehaviour
{
    public static int offset;
    public TMP_Text txt;
    private void Start()
    {
        offset = 0;
    }

    private void Update()
    {
        if (Input.GetKeyDown("w"))
        {
            Up();
        }
        if (Input.GetKeyDown("s"))
        {
            Down();
        }
        if (craftableMode)
        {
            txt.text = "Craftable only";
        }
        else
        {
            txt.text = "All Recipes";
        }
    }
    public void Up()
    {
        offset -= 5;
        if (offset < 0)
        {
            offset=0;
        }
    }
    public void Down()
    {
        offset+=5;
        // A step that would pass the last recipe is undone, so with 12 recipes the offset goes 0,
        // 5, 10 and stays at 10. The bound counts all recipes, whatever category is selected.
        if (offset >= CraftingManager.RecipeCount("all"))
        {
            offset-=5;
        }
    }
    public void ToggleCraftableMode()
    {
        craftableMode=!craftableMode;
    }
    public void SetCategory(string category)
    {
        RecipeDisplayManager.category = category;
    }
    public static string category = "all";
    public static bool craftableMode = true;
}
