/*
 * Checks chunk behaviour in one world that xUnit builds once through the LoadedWorld fixture and
 * shares across every test in ChunkTests, so edits from one test stay in place for the others.
 * Chunks are looked up by chunk coordinates through Spawner.instance. Edits go in through
 * ApplyChange and ApplyAlternateChanges, and are read back with GetBlock or GetAdjacent. Camera
 * input goes through Game.Run commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One countryside world, loaded once, for the rules the world rests on.</summary>
public class LoadedWorld : WorldPlay
{
    /// <summary>
    /// The fixture constructor starts a new game, so the world exists before the first test runs.
    /// </summary>
    public LoadedWorld() => NewGame();
}

public class ChunkTests : IClassFixture<LoadedWorld>
{
    static Chunk ChunkAt(int x, int y, int z) => Spawner.instance.GetChunk(x, y, z);
    /// <summary>
    /// For "gold" this splits into {"0","0","0","place: gold","0"}, the change-code form that
    /// ApplyChange takes.
    /// </summary>
    static string[] Code(string type) => ("0/0/0/place: " + type + "/0").Split('/');

    [Fact]
    public void FarChunksBehindTheCameraStopRenderingUntilFacedAgain()
    {
        // Takes the first exposed chunk in column x=5, z=0 among y 0 to 9; First throws if none is
        // exposed.
        Chunk behind = Enumerable.Range(0, 10).Select(y => ChunkAt(5, y, 0)).First(c => c.exposed);
        Renderer[] renderers = behind.GetComponentsInChildren<Renderer>();
        Assert.All(renderers, r => Assert.False(r.enabled));
        // One frame with the mouse axis at 90 turns the camera toward that chunk, and the axis is
        // reset so later frames stop turning.
        Game.Run("axis 90 Mouse X");
        Game.Run("frames 1");
        Game.Run("axis 0 Mouse X");
        Assert.All(renderers, r => Assert.True(r.enabled));
    }

    [Fact]
    public void ApplyChangeRoutesEditsPastAChunkEdgeIntoTheNeighbour()
    {
        // An offset of 7 in x and -2 in z from chunk (2,5,2) is expected in chunk (3,5,1) at local
        // (2,1,3), so x wraps as 7-5 and z as -2+5.
        ChunkAt(2, 5, 2).ApplyChange(new Vector3(7, 1, -2), Code("gold"));
        Block cell = ChunkAt(3, 5, 1).GetBlock(2, 1, 3);
        Assert.Equal("gold", cell.typeName);
        Assert.True(cell.gameObject.activeSelf);

        // A y offset of 6 is expected one chunk lower in y index, (2,4,2), at local y 1.
        ChunkAt(2, 5, 2).ApplyChange(new Vector3(1, 6, 1), Code("clay"));
        Assert.Equal("clay", ChunkAt(2, 4, 2).GetBlock(1, 1, 1).typeName);

        // There is no assertion here, so this line only requires that an edit past the world edge
        // does not throw.
        ChunkAt(0, 5, 0).ApplyChange(new Vector3(-1, 0, 0), Code("clay"));
    }

    [Fact]
    public void ApplyAlternateChangesTurnsStructuresByQuarterTurns()
    {
        var change = new BlockChange();
        change.changeCodes.Add("0/0/0/place: beam/0");
        Chunk c = ChunkAt(4, 6, 4);
        // The expected cells are quarter turns about the chunk: turn 1 sends (0,0) in x,z to
        // (0,4), turn -1 sends it to (4,0), and turn 2 sends it to (4,4).
        c.ApplyAlternateChanges(change, Vector3.zero, 1);
        Assert.Equal("beam", c.GetBlock(0, 0, 4).typeName);
        change.changeCodes[0] = "0/1/0/place: truss/0";
        c.ApplyAlternateChanges(change, Vector3.zero, -1);
        Assert.Equal("truss", c.GetBlock(4, 1, 0).typeName);
        change.changeCodes[0] = "0/2/0/place: fan/0";
        c.ApplyAlternateChanges(change, Vector3.zero, 2);
        Assert.Equal("fan", c.GetBlock(4, 2, 4).typeName);
    }

    [Fact]
    public void GetAdjacentCrossesChunkBordersAndEndsAtTheWorldEdge()
    {
        Block edge = ChunkAt(3, 6, 3).GetBlock(4, 0, 2);
        // Stepping right from x=4 lands on x=0 of the next chunk. Stepping down from y=0 lands on
        // y=4 of the chunk whose y index is one higher. Stepping up stays in the same chunk.
        Assert.Same(ChunkAt(4, 6, 3).GetBlock(0, 0, 2), edge.GetAdjacent(Vector3.right));
        Assert.Same(ChunkAt(3, 7, 3).GetBlock(4, 4, 2), edge.GetAdjacent(Vector3.down));
        Assert.Same(ChunkAt(3, 6, 3).GetBlock(4, 1, 2), edge.GetAdjacent(Vector3.up));
        // At chunk x=0 there is no neighbour to the left, so GetAdjacent returns null.
        Assert.Null(ChunkAt(0, 6, 0).GetBlock(0, 2, 2).GetAdjacent(Vector3.left));
    }
}
