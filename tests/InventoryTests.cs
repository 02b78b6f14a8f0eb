/*
 * Drives the inventory panel, the crafting grid and the recipe book through WorldPlay helpers.
 * Give adds items. Press and Do send keys and commands, and return the screen as labelled text
 * such as "Slot 1 name:". Named fetches a component from a scene object by its name. Every test
 * starts a new game except the last one, which checks Inventory's run logic on its own.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : WorldPlay
{
    /// <summary>
    /// The raw list holds one entry per copy, so a stack appears as repeated names next to each
    /// other.
    /// </summary>
    static List<string> Items => PlayerInventory.instance.inventory.items;
    /// <summary>
    /// First throws if no object has that name.
    /// </summary>
    static T Named<T>(string name) => Engine.Objects.First(g => g.name == name).GetComponent<T>();

    [Fact]
    public void TabOpensThePanelWithPagesOfStacksAndClosingReturnsTheGrid()
    {
        NewGame();
        Arena();
        Give("wood", "wood", "stone");
        string screen = Press("tab");
        // Two woods and a stone make two stacks, wood x2 in slot 1 and stone in slot 2, and no
        // slot 3.
        Assert.Contains("Slot 1 name: wood\nSlot 1 count: x2\n", screen);
        Assert.Contains("Slot 2 name: stone", screen);
        Assert.DoesNotContain("Slot 3 name", screen);
        Assert.Contains("Hotkey help", screen);
        Assert.Equal("wood", Named<Image>("Slot 1 sprite").sprite.name);
        // An empty slot's sprite image is disabled rather than showing a blank sprite.
        Assert.False(Named<Image>("Slot 3 sprite").enabled);
        Vector3 where = ThePlayer.transform.position;
        Do("axis 1 Vertical", "frames 5", "axis 0 Vertical");
        // With the panel open, five frames of forward input leave the player in place, while
        // timeScale stays 1, so the game is not paused.
        Assert.Equal(where, ThePlayer.transform.position);
        Assert.Equal(1, Time.timeScale);

        // Eleven more items bring the total to thirteen stacks. The test expects Items[26], the
        // thirteenth stack, to head page two, so a page holds twelve.
        Give(Prefabs.Items.Skip(16).Take(11).ToArray());
        Assert.Contains("Slot 1 name: " + Prefabs.Items[26], Press("d"));
        // A second d gives a screen without the hotkey help, a third d shows page two again, and a
        // then returns to page one.
        Assert.DoesNotContain("Hotkey help", Press("d"));
        Assert.Contains("Slot 1 name: " + Prefabs.Items[26], Press("d"));
        Assert.Contains("Slot 1 name: wood", Press("a"));
        // The added items are already written to the saved inventory data, quoted by name.
        Assert.Contains("\"" + Prefabs.Items[26] + "\"", Data("inventoryData.inventoryData"));

        // The stone moves from the slots into the grid, leaving 0 in the inventory. Closing with
        // tab hides the slots and hands the grid back, so the count returns to 1.
        PlayerInventory.AddItemToCrafting("stone");
        screen = Press("tab");
        Assert.DoesNotContain("Slot 1", screen);
        Assert.Equal(1, PlayerInventory.Quantity("stone"));
        Do("axis 1 Vertical", "frames 5", "axis 0 Vertical");
        Assert.NotEqual(where, ThePlayer.transform.position);

        Do("quit");
        Continue();
        // After quitting and continuing, all thirteen stacks are restored from the save.
        Assert.Equal(13, PlayerInventory.instance.GetItemCount());
    }

    [Fact]
    public void ClickingTwoSlotsSwapsTheirStacks()
    {
        NewGame();
        Give("wood", "stone", "stone");
        Press("tab");
        // Clicking slot 2 lifts its stack onto the cursor, which then shows the stone sprite.
        Do("click Slot 2", "frames 1");
        Assert.True(Named<InventoryCursor>("Cursor").image.enabled);
        Assert.Equal("stone", Named<InventoryCursor>("Cursor").image.sprite.name);
        string screen = Do("click Slot 1");
        // Dropping it on slot 1 swaps whole stacks, so the two stones come first in the raw list
        // and the wood follows.
        Assert.Contains("Slot 1 name: stone\nSlot 1 count: x2\n", screen);
        Assert.Equal(new[] { "stone", "stone", "wood" }, Items);
    }

    [Fact]
    public void TheCraftingGridTakesOneCopyAtATimeCraftsRepeatsAndGivesBack()
    {
        NewGame();
        Give("wood", "wood", "wood", "pebble", "pebble", "pebble", "pebble", "pebble", "pebble");
        Press("tab");
        Do("click Slot 1");
        // With slot 1 selected, holding mouse button 1 puts a single wood into the grid: 3 becomes
        // 2 in the slots, and that one wood yields planks x2.
        string screen = Do("down mouse 1", "frames 2", "up mouse 1");
        Assert.Contains("Crafting Grid: wood", screen);
        Assert.Contains("Crafting Result: planks x2", screen);
        Assert.Equal(2, PlayerInventory.Quantity("wood"));

        // One craft empties the grid, so the result shows Invalid on the next frame.
        screen = Press("e");
        Assert.Equal(2, PlayerInventory.Quantity("planks"));
        Assert.Contains("Crafting Result: Invalid", Do("frames 1"));

        // With shift held, e crafts and then refills the grid from the inventory. From 2 wood the
        // test ends with 4 planks, 0 wood in the slots and one wood left in the grid, which q
        // hands back.
        Do("click Slot 1 +", "down left shift");
        Press("e");
        Do("up left shift");
        Assert.Equal(4, PlayerInventory.Quantity("planks"));
        Assert.Equal(0, PlayerInventory.Quantity("wood"));
        Assert.Contains("Crafting Grid: wood", Do("frames 1"));
        Press("q");
        Assert.Equal(1, PlayerInventory.Quantity("wood"));

        // The slot index is looked up again on each pass because the pebble stack's position can
        // change as it shrinks.
        for (int i = 0; i < 6; i++) Do($"click Slot {PlayerInventory.indexOf("pebble") + 1} +");
        Assert.Contains("Crafting Result: stone x1", Do("frames 1"));
        Assert.Equal(1, PlayerInventory.Quantity("pebble"));
        Press("e");
        Assert.Equal(1, PlayerInventory.Quantity("stone"));
    }

    [Fact]
    public void RecipesMatchWhateverOrderTheIngredientsCameIn()
    {
        NewGame();
        Give("stick", "planks", "stick", "planks");
        Press("tab");
        // Adding the four ingredients in this mixed order must still match the pickaxe recipe.
        foreach (string item in new[] { "stick", "planks", "stick", "planks" }) PlayerInventory.AddItemToCrafting(item);
        Assert.Contains("Crafting Result: pickaxe x1", Do("frames 1"));
    }

    [Fact]
    public void TheRecipeBookPagesFiltersHighlightsAndCrafts()
    {
        NewGame();
        Give("wood", "planks");
        Press("tab");
        string screen = Do("frames 1");
        // The toggle's starting state is not fixed, so it is clicked only when the screen does not
        // already show craftable-only mode.
        if (!screen.Contains("Recipe Mode: Craftable only")) screen = Do("click Craftable Toggle");
        Do("click Category all");
        screen = Do("frames 1");
        // Owning wood and planks, craftable-only mode lists exactly two recipes, planks x2 and
        // stick x3, and their craft labels are white.
        Assert.Contains("Recipe 0 name: planks x2\nRecipe 0 cost: wood |", screen);
        Assert.Contains("Recipe 1 name: stick x3", screen);
        Assert.DoesNotContain("Recipe 2 name", screen);
        Assert.Equal(Color.white, Named<TMP_Text>("Craft 0 label").color);

        screen = Do("click Craftable Toggle", "frames 1");
        Assert.Contains("Recipe Mode: All Recipes", screen);
        Assert.Contains("Recipe 1 name: planks x1", screen);
        // In all-recipes mode, a recipe that cannot be made has a red craft label.
        Assert.Equal(Color.red, Named<TMP_Text>("Craft 1 label").color);
        // Recipes Down scrolls the list so that ramp heads it; w scrolls back up, and s scrolls
        // down again.
        Assert.Contains("Recipe 0 name: ramp x1", Do("click Recipes Down", "frames 1"));
        Assert.Contains("Recipe 0 name: planks x2", Press("w"));
        Assert.Contains("Recipe 0 name: ramp x1", Do(Press("s"), "frames 1"));
        Press("w");

        screen = Do("click Category tools", "frames 1");
        Assert.Contains("Recipe 0 name: pickaxe x1", screen);
        // The selected category's image is dark (red channel below 0.3), while an unselected one
        // stays light (above 0.6).
        Assert.True(Named<Image>("Category tools").color.r < 0.3f && Named<Image>("Category all").color.r > 0.6f);

        Do("click Category basics", "click Craft 0");
        // Crafting basics recipe 0 turns the one wood into two planks: 1 + 2 = 3 planks and 0
        // wood.
        Assert.Equal(3, PlayerInventory.Quantity("planks"));
        Assert.Equal(0, PlayerInventory.Quantity("wood"));
    }

    [Fact]
    public void InventoryStacksCountRunsAndSwapWholeRuns()
    {
        var inv = new Inventory();
        foreach (string i in new[] { "a", "b", "a", "c", "c", "d" }) inv.AddItem(i);
        // AddItem puts a new copy next to an existing run of the same name, so "a","b","a" becomes
        // a,a,b rather than keeping arrival order.
        Assert.Equal(new[] { "a", "a", "b", "c", "c", "d" }, inv.items);
        Assert.Equal(4, inv.ItemCount());
        // ItemCount counts runs (a, b, c, d = 4), and GetRawIndex maps a run to the index of its
        // first entry: runs 0 to 3 give 0, 2, 3 and 5, and run 4, past the end, gives -1.
        Assert.Equal(new[] { 0, 2, 3, 5, -1 }, Enumerable.Range(0, 5).Select(inv.GetRawIndex));
        // SwitchItems swaps runs, not entries. Swapping run 0 (a,a) with run 2 (c,c) moves whole
        // runs. Swapping runs of different lengths, as in the next two calls, shifts the entries
        // between them.
        inv.SwitchItems(0, 2);
        Assert.Equal(new[] { "c", "c", "b", "a", "a", "d" }, inv.items);
        inv.SwitchItems(3, 1);
        Assert.Equal(new[] { "c", "c", "d", "a", "a", "b" }, inv.items);
        inv.SwitchItems(0, 1);
        Assert.Equal(new[] { "d", "c", "c", "a", "a", "b" }, inv.items);
    }
}
