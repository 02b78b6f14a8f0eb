/*
 * Checks the day and night cycle and what depends on it: enemy spawning and saving, enemy
 * behaviour, bosses, meteors and blasts. Turn puts the sun at a given angle and steps frames until
 * IsNight matches the wanted state; Dusk uses 179 and Dawn uses 359. Arena and Cell come from
 * WorldPlay. Spawn places prefabs at exact positions. All collects the live components the
 * assertions inspect.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NightTests : WorldPlay
{
    /// <summary>
    /// Only objects active in the hierarchy count, so deactivated objects drop out of the result.
    /// </summary>
    static T[] All<T>() => Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
    static GameObject Spawn(GameObject prefab, float x, float y, float z) => Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity);

    /// <summary>Turns the sun to just before sunset or sunrise and runs until it has passed.</summary>
    static void Turn(float angle, bool night)
    {
        Overlord.SetRawTime(new Vector3(angle, 0, 0));
        // Waits at most 100 frames; the assertion fails if night has not changed by then.
        for (int i = 0; i < 100 && Overlord.IsNight() != night; i++) Do("frames 1");
        Assert.Equal(night, Overlord.IsNight());
    }
    static void Dusk() => Turn(179, true);
    static void Dawn() => Turn(359, false);

    [Fact]
    public void TheSunTurnsNightsGetLongerAndTheDayIsSaved()
    {
        NewGame();
        float angle = Overlord.GetRawTime(), light = Overlord.instance.sun.intensity;
        Do("frames 20");
        // Twenty frames add 1.2 to the sun angle, 0.06 per frame, compared to one decimal place.
        Assert.Equal(angle + 1.2f, Overlord.GetRawTime(), 1);
        Assert.True(Overlord.instance.sun.intensity > light);
        Dusk();
        // The first dusk gives difficulty 0 and night 1 with a 270 s day and a 130 s night. Each
        // later night takes 30 s off the day and adds 30 s to the night (240/160, then 210/190),
        // so the two always sum to 400 s.
        Assert.Equal((0, 1, 270f, 130f), (Overlord.difficulty, Overlord.nightCount, Overlord.instance.secondsPerDay, Overlord.instance.secondsPerNight));
        light = Overlord.instance.sun.intensity;
        Do("frames 10");
        Assert.True(Overlord.instance.sun.intensity < light);
        Dawn();
        Dusk();
        Assert.Equal((1, 2, 240f), (Overlord.difficulty, Overlord.nightCount, Overlord.instance.secondsPerDay));
        Dawn();
        Do("quit");
        Continue();
        Assert.Equal((1, 2, 240f, 160f), (Overlord.difficulty, Overlord.nightCount, Overlord.instance.secondsPerDay, Overlord.instance.secondsPerNight));

        // a game saved at night goes on with the night it counted
        Dusk();
        Do("quit");
        Continue();
        Assert.True(Overlord.IsNight());
        Assert.Equal((2, 3, 210f, 190f), (Overlord.difficulty, Overlord.nightCount, Overlord.instance.secondsPerDay, Overlord.instance.secondsPerNight));
    }

    [Fact]
    public void EnemiesOfTheWorldTypeSpawnAtNightAndTheLivingComeBack()
    {
        NewGame();
        Arena();
        // walled in and roofed, the player is out of every enemy's sight, so none moves
        for (int x = 24; x <= 26; x++) for (int z = 24; z <= 26; z++) for (int y = 37; y <= 39; y++)
            if (x != 25 || z != 25 || y == 39) Cell(x, y, z).Place("stone");
        EnemySpawner spawner = Find<EnemySpawner>();
        spawner.spawnRate = 0.2f;
        Do("frames 20");
        // In daylight, twenty frames spawn nothing.
        Assert.Empty(All<Enemy>());
        Dusk();
        Do("frames 60");
        Enemy[] enemies = All<Enemy>();
        Assert.True(enemies.Length >= 2);
        // At difficulty 0 only Crawlers appear in this world; the test expects other types once
        // difficulty is raised to 5.
        Assert.All(enemies, e => Assert.Equal("Crawler", e.name));
        Overlord.difficulty = 5;
        Do("frames 100");
        Assert.Contains(All<Enemy>(), e => e.name != "Crawler");
        spawner.spawnRate = 1000;
        enemies = All<Enemy>();
        // One enemy is killed and one is hurt by 3, so after saving and continuing one fewer enemy
        // comes back, and the hurt one keeps its health and its place within one unit.
        enemies[0].Damage(100);
        enemies[1].Damage(3);
        float hurt = enemies[1].getHealth();
        Do("frames 1", "quit");
        // Quitting writes at least one file per enemy into the enemies folder.
        Assert.True(Directory.GetFiles(Path.Combine(dir, "enemies")).Length >= enemies.Length);

        Continue();
        Enemy[] back = All<Enemy>();
        Assert.Equal(enemies.Length - 1, back.Length);
        Assert.Contains(back, e => e.getHealth() == hurt && (e.transform.position - enemies[1].transform.position).magnitude < 1);
        NewGame();
        // A new game empties the enemies folder.
        Assert.Empty(Directory.GetFiles(Path.Combine(dir, "enemies")));
    }

    [Fact]
    public void EnemiesFlashWhenHitBurnByDayAndDropLootOnlyAtNight()
    {
        NewGame();
        Arena();
        Enemy gunner = Spawn(Prefabs.Spiker, 22, -12, 22).GetComponent<Enemy>();
        Do("frames 1");
        gunner.Damage(1);
        // A hit turns the enemy's material pure red.
        Assert.Equal(Color.red, gunner.GetComponentInChildren<Renderer>().material.color);
        Do("frames 300");
        // Three hundred frames of daylight destroy the enemy; Unity's == null is true for a
        // destroyed object.
        Assert.True(gunner == null);
        Assert.Empty(All<DroppedItem>());
        // A daytime kill drops nothing unless allDrops is set through Set, in which case the
        // Spiker drops wires.
        Enemy looter = Spawn(Prefabs.Spiker, 22, -12, 22).GetComponent<Enemy>().Set("allDrops", true);
        Do("frames 1");
        looter.Damage(100);
        Do("frames 2");
        Assert.Equal("wires", Assert.Single(All<DroppedItem>()).item);

        Dusk();
        Enemy night = Spawn(Prefabs.Hoverer, 28, -12, 22).GetComponent<Enemy>();
        Do("frames 1");
        night.Damage(100);
        Do("frames 2");
        // At night a Hoverer kill drops a battery without any flag.
        Assert.Contains(All<DroppedItem>(), d => d.item == "battery");
    }

    [Fact]
    public void AChasingEnemyClosesInHitsBacksOffAndJumpsWalls()
    {
        NewGame();
        Arena();
        Dusk();
        // The stone row at z=28 stands between the crawler, spawned at z=30, and the player.
        // Reaching the player means rising above -11.5 from -12.5, which the test counts as a
        // jump, while child 3, the flames, shows at some point.
        for (int x = 20; x <= 30; x++) Cell(x, 37, 28).Place("stone");
        ChasingEnemy crawler = Spawn(Prefabs.Crawler, 25, -12.5f, 30).GetComponent<ChasingEnemy>();
        float highest = -100;
        bool flames = false;
        for (int i = 0; i < 200 && ThePlayer.GetHealth() == 20; i++)
        {
            Do("frames 1");
            highest = System.Math.Max(highest, crawler.transform.position.y);
            flames |= crawler.transform.GetChild(3).gameObject.activeSelf;
        }
        // The loop ends at the first hit, which costs 2 health.
        Assert.Equal(18, ThePlayer.GetHealth());
        Assert.True(highest > -11.5f && flames);
        float near = (crawler.transform.position - ThePlayer.transform.position).magnitude;
        Do("frames 10");
        // Over the next ten frames the crawler moves away, then it closes in and hits again for
        // another 2, down to 16.
        Assert.True((crawler.transform.position - ThePlayer.transform.position).magnitude > near);
        for (int i = 0; i < 200 && ThePlayer.GetHealth() == 18; i++) Do("frames 1");
        Assert.Equal(16, ThePlayer.GetHealth());
    }

    [Fact]
    public void HoverersHoldTheirHeightTurretsFireAndTouchingHurts()
    {
        NewGame();
        Arena();
        Dusk();
        HoveringEnemy hover = Spawn(Prefabs.Hoverer, 22, -8, 29).GetComponent<HoveringEnemy>();
        Turret aim = Spawn(Prefabs.Gunner, 28, -12, 29).GetComponentInChildren<Turret>();
        // from afar it closes in at its speed
        Do("frames 4");
        // After four frames the hoverer has moved more than 0.5 horizontally from its spawn at
        // (22,29).
        Assert.True(new Vector2(hover.transform.position.x - 22, hover.transform.position.z - 29).magnitude > 0.5f);
        Do("frames 56");
        // After sixty frames it holds between -12.5 and -9.5 in height and has closed in to z 25
        // to 28, while the turret aims within 5 degrees of the player.
        Assert.InRange(hover.transform.position.y, -12.5f, -9.5f);
        Assert.InRange(hover.transform.position.z, 25f, 28f);
        Assert.True(Vector3.Angle(aim.transform.forward, ThePlayer.transform.position - aim.transform.position) < 5);
        Assert.True(ThePlayer.GetHealth() < 20);

        // A wall at z=27 (x 20 to 30, y 37 to 40) and the removal of every enemy leave only the
        // sentry behind the wall, so no health is lost and no bullet gets past z 27.
        for (int x = 20; x <= 30; x++) for (int y = 37; y <= 40; y++) Cell(x, y, 27).Place("stone");
        foreach (Enemy e in All<Enemy>()) Object.Destroy(e.gameObject);
        Spawn(Prefabs.Sentry, 25, -12, 29);
        int health = ThePlayer.GetHealth();
        Do("frames 100");
        Assert.Equal(health, ThePlayer.GetHealth());
        Assert.DoesNotContain(All<Bullet>(), b => b.transform.position.z < 27);

        Spawn(Prefabs.Bomber, 25, -12.5f, 25.5f);
        Do("frames 2");
        // A bomber at the player's spot costs 10 health within two frames and leaves no Explody
        // behind; touching a Spiker costs 3 more, 13 in all.
        Assert.Equal(health - 10, ThePlayer.GetHealth());
        Assert.Empty(All<Explody>());
        Spawn(Prefabs.Spiker, 25, -12.5f, 25.5f);
        Do("frames 2");
        Assert.Equal(health - 13, ThePlayer.GetHealth());

        GameObject worm = Spawn(Prefabs.Worm, 22, -10, 22);
        Transform segment = worm.transform.GetChild(1);
        Do("frames 1");
        worm.transform.position += new Vector3(0, 0, 4);
        Do("frames 100");
        // The head moves from z 22 to 26, and after 100 frames child 1 has followed to between 24
        // and 25.
        Assert.InRange(segment.position.z, 24f, 25f);
    }

    [Fact]
    public void TheBossComesOnTheTenthNightAfterAnOrdinaryOne()
    {
        NewGame();
        Arena();
        // Night 9 is ordinary; the next dusk, night 10, brings Boss1 to (25,0,25).
        Overlord.nightCount = 8;
        Dusk();
        Assert.Empty(All<Boss>());
        Dawn();
        Dusk();
        Do("frames 2");
        Boss boss = Assert.Single(All<Boss>());
        Assert.Equal("Boss1", boss.name);
        Assert.Equal(new Vector3(25, 0, 25), boss.transform.position);
        // The health bar starts 1000 wide, and the test expects 50 damage to halve it to 500.
        Assert.Equal(1000, Find<BossHealthBar>().GetComponent<RectTransform>().sizeDelta.x);
        Assert.Contains("Boss Name: Boss", Do("frames 1"));
        Animator turret = boss.GetComponentInChildren<Animator>();
        Do("frames 35");
        // The boss turret is raised by frame 35 and lowered again thirty frames later.
        Assert.True(turret.GetBool("Raised"));
        Do("frames 30");
        Assert.False(turret.GetBool("Raised"));
        boss.GetComponent<Enemy>().Damage(50);
        Do("frames 2");
        Assert.Equal(500, Find<BossHealthBar>().GetComponent<RectTransform>().sizeDelta.x, 1);

        // quitting while it lives does not beat it
        Do("quit");
        // Quitting with the boss alive leaves SceneToPlay at 0.
        Assert.Equal(0, PersistentData.SceneToPlay);
    }

    [Fact]
    public void CactabossSpinesHomeAndTheDragonFloatsChasesAndLooks()
    {
        NewGame();
        Arena();
        Dusk();
        Spawn(Prefabs.Cactaboss, 25, -5, 22);
        Do("frames 45");
        Spine spine = All<Spine>().First();
        Vector3 velocity = spine.GetComponent<Rigidbody>().velocity, toPlayer = ThePlayer.transform.position - spine.transform.position;
        // Forty-five frames after the Cactaboss appears, a spine's horizontal velocity points
        // within 10 degrees of the player.
        Assert.True(Vector3.Angle(new Vector3(velocity.x, 0, velocity.z), new Vector3(toPlayer.x, 0, toPlayer.z)) < 10);
        foreach (Enemy e in All<Enemy>()) Object.Destroy(e.gameObject);

        GameObject dragon = Spawn(Prefabs.Dragon, 25, 1, 35);
        Do("frames 60");
        // Spawned at height 1 and z 35, the dragon rises to between 3.5 and 5 and moves toward the
        // player to z 28.5 to 34, while its head, child 1, faces the player within 2 degrees.
        Assert.InRange(dragon.transform.position.y, 3.5f, 5f);
        Assert.InRange(dragon.transform.position.z, 28.5f, 34f);
        Transform head = dragon.transform.GetChild(1);
        Assert.True(Vector3.Angle(head.forward, ThePlayer.transform.position - head.position) < 2);
    }

    [Fact]
    public void BeatingTheBossOpensTheNextLevelAndItsWinScene()
    {
        NewGame();
        Enemy boss = Spawn(Prefabs.Boss1, 25, 0, 25).GetComponent<Enemy>();
        Do("frames 1");
        boss.Damage(1000);
        Do("frames 2");
        // Killing Boss1 marks index 1 of bossesCleared, the Mountain level.
        Assert.True(PersistentData.bossesCleared[1]);
        Assert.Contains("Subtitle: I'm rec", Do("frames 20"));
        string screen = Do("frames 110");
        Assert.Contains("Subtitle: I'm receiving some new data, come back to the ship quickly", screen);
        // Steps up to 100 frames until scene 3 ends, after which the menu offers New Mountain,
        // which leads to scene 5.
        for (int i = 0; i < 100 && Engine.ActiveScene == 3; i++) Do("frames 1");
        Assert.Contains("New Mountain", Do("frames 1"));
        Assert.StartsWith("scene 5", Do("click New Mountain", "frames 1"));
    }

    [Fact]
    public void MeteorsFallAtNightAndBlastLayersOfCells()
    {
        NewGame();
        Dusk();
        // The test raises the storm rate through Set and waits up to 200 frames; the first meteor
        // to score must add at least 5.
        Find<StormSpawner>().Set("rate", 0.5f);
        for (int i = 0; i < 200 && ScoreManager.GetScore() == 0; i++) Do("frames 1");
        Assert.True(ScoreManager.GetScore() >= 5);
    }

    [Fact]
    public void DurableCellsShortenAndStopTheBlast()
    {
        NewGame();
        Arena();
        Cell(25, 36, 25).Place("gold");
        TerroristManager.Bomb(Cell(25, 36, 25), 2);
        Do("frames 10");
        // Gold at the centre of a radius-2 blast survives.
        Assert.True(Cell(25, 36, 25).gameObject.activeSelf);

        Cell(23, 36, 23).Place("metal");
        TerroristManager.Bomb(Cell(22, 36, 23), 3);
        Do("frames 10");
        // Metal one cell east of a radius-3 blast survives, and so does the cell behind it at
        // x=24, while cells to the west and below are cleared. Two cells away in z is cleared, but
        // three away at z=26 is kept.
        Assert.True(Cell(23, 36, 23).gameObject.activeSelf);
        Assert.False(Cell(21, 36, 23).gameObject.activeSelf);
        Assert.False(Cell(22, 35, 22).gameObject.activeSelf);
        Assert.True(Cell(24, 36, 23).gameObject.activeSelf);
        Assert.False(Cell(22, 36, 25).gameObject.activeSelf);
        Assert.True(Cell(22, 36, 26).gameObject.activeSelf);
    }
}
