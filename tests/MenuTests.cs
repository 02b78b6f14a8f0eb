/*
 * Boots the start menu and checks which buttons and high scores it shows for the save files
 * present. Save writes a file into the save folder before Boot. Boot and Do return the screen as
 * text. Data reads a saved file back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void AFreshStartMenuOffersTheFirstLevelOnly()
    {
        string fresh = Boot();
        // With no save, only the first level is offered.
        Assert.Contains("buttons: New Countryside, Continue, Quit", fresh);
        Assert.Contains("High Score Desert: High Score: | 0", fresh);
    }

    [Fact]
    public void AClearedBossOpensTheNextLevelAndHighScoresShow()
    {
        // The second entries, bossesCleared[1] and highScores[1] = 7, are expected to unlock New
        // Mountain and to show as its high score.
        Save("pData.save", "{\"bossesCleared\":[false,true,false,false],\"highScores\":[5,7,0],\"sceneToPlay\":0,\"tutorialStep\":1}");
        string opened = Boot();
        Assert.Contains("buttons: New Countryside, New Mountain, Continue, Quit", opened);
        Assert.Contains("High Score Mountain: High Score: | 7", opened);
    }

    [Fact]
    public void ADeadPlayersSaveHidesContinue()
    {
        // A player save with health 0 hides Continue.
        Save("PlayerData.savedata", "{\"position\":{\"x\":1,\"y\":2,\"z\":3},\"health\":0,\"maxHealth\":20}");
        Assert.Contains("buttons: New Countryside, Quit", Boot());
    }

    [Fact]
    public void QuitSavesPersistentDataAndEnds()
    {
        Boot();
        // Clicking Quit returns "quit" and stops the engine, and persistent data is saved with
        // sceneToPlay 1.
        Assert.Equal("quit", Do("click Quit"));
        Assert.False(Engine.Running);
        Assert.Contains("\"sceneToPlay\":1", Data("pData.save"));
    }

    [Fact]
    public void NewGamePlaysTheIntroOnceThenTheGame()
    {
        Boot();
        // The first new game goes from scene 2 through scene 4 to scene 3, and a later one skips
        // scene 4, so the intro plays once across runs.
        Assert.StartsWith("scene 2", Do("click New Countryside"));
        Assert.StartsWith("scene 4", Do("frames 1"));
        Assert.StartsWith("scene 3", Do("frames 1"));
        Do("quit");
        Boot();
        Assert.StartsWith("scene 2", Do("click New Countryside"));
        Assert.StartsWith("scene 3", Do("frames 1"));
    }
}
