/*
 * Runs the tutorial as a step machine stored in PersistentData.tutorialStep. Odd steps from 1 to
 * 11 set the writer's text, some also set the goal text, and then move to the next step. Even
 * steps wait for a condition: a pause after the writer finishes, a quantity in the inventory, or
 * score being spent. The dialog is hidden once the writer has finished for longer than
 * waitToHideTime, and the goal panel shows only while goal text is present. Nothing runs while
 * Overlord is paused, and step values outside 1 to 12 do nothing.
 */
using UnityEngine;
using TMPro;

public class Tutorial : MonoBehaviour
{

    [SerializeField] TextWriter writer;
    [SerializeField] float waitToHideTime;

    [SerializeField] TMP_Text nextGoalText;

    [SerializeField] GameObject nextGoalPanel;

    [SerializeField] GameObject hide;

    // Update is called once per frame
    void Update()
    {

        if (Overlord.paused)
        {
            return;
        }

        // The dialog shows again when SetTarget starts new text, since TimeSinceFinished then
        // falls back below the threshold.
        if (writer.TimeSinceFinished() > waitToHideTime)
        {
            hide.SetActive(false);
        }
        else
        {
            hide.SetActive(true);
        }

        // The panel follows the goal text from the last frame. Steps that clear the text hide the
        // panel on the next frame.
        if (nextGoalText.text == "") {
            nextGoalPanel.SetActive(false);
        } else
        {
            nextGoalPanel.SetActive(true);
        }

        if (PersistentData.tutorialStep == 1)
        {
            writer.SetTarget("You've probably noticed how strange it all looks. Take a moment to take in your surroundings");
            PersistentData.tutorialStep = 2;
        }
        else if (PersistentData.tutorialStep == 2)
        {
            // Waits until 7 seconds after the message finished writing before moving on.
            if (writer.TimeSinceFinished() >= 7)
            {
                PersistentData.tutorialStep = 3;
            }
        } else if (PersistentData.tutorialStep == 3)
        {
            writer.SetTarget("The first thing we'll need to do down here is gather resources. Go collect 5 pieces of wood");
            PersistentData.tutorialStep = 4;
        } else if (PersistentData.tutorialStep == 4)
        {
            nextGoalText.text = "Gather 5 wood";
            // The two wood kinds count together, so 3 wood and 2 palm wood is enough.
            if (PlayerInventory.Quantity("wood") + PlayerInventory.Quantity("palm wood") >= 5)
            {
                nextGoalText.text = "";
                PersistentData.tutorialStep = 5;
            }
        } else if (PersistentData.tutorialStep == 5)
        {
            writer.SetTarget("Press TAB to enter your inventory. Click the '+' next to the planks recipe to craft wood planks");
            nextGoalText.text = "Craft 5 planks";
            PersistentData.tutorialStep = 6;
        } else if (PersistentData.tutorialStep == 6)
        {
            if (PlayerInventory.Quantity("planks") >= 5)
            {
                nextGoalText.text = "";
                PersistentData.tutorialStep = 7;
            }
        } else if (PersistentData.tutorialStep == 7) {
            writer.SetTarget("You'll also want to be able to mine more effectively. Craft sticks, and then craft a pickaxe");
            nextGoalText.text = "Craft a pickaxe";
            PersistentData.tutorialStep = 8;
        } 
        else if (PersistentData.tutorialStep == 8)
        {
            if (PlayerInventory.Quantity("pickaxe") >= 1)
            {
                nextGoalText.text = "";
                PersistentData.tutorialStep = 9;
            }
        } else if (PersistentData.tutorialStep == 9)
        {
            writer.SetTarget("One last thing, After you've progressed enough, you can start building machines to extract score down here. You can use that score to upgrade yourself. Here's some score for now.");
            // Thirty points are granted once here, because the step moves on right away.
            ScoreManager.AddScore(30);
            PersistentData.tutorialStep = 10;
        } else if (PersistentData.tutorialStep == 10)
        {
            if (writer.TimeSinceFinished() >= 7)
            {
                PersistentData.tutorialStep = 11;
            }
        } else if (PersistentData.tutorialStep == 11)
        {
            writer.SetTarget("Head to the upgrades tab in your inventory to spend it");
            nextGoalText.text = "Get an upgrade";
            PersistentData.tutorialStep = 12;
        } else if (PersistentData.tutorialStep == 12)
        {
            // Step 12 is never left. Its goal clears once the active score drops below 30, which
            // means score has to be spent down past that line.
            if (ScoreManager.GetActiveScore() < 30)
            {
                nextGoalText.text = "";
            }
        }
    }
}
