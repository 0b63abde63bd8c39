/*
 * Checks the Tools fixed-point helpers (values scaled by 256 and truncated toward zero), the
 * string form of a vector pair, the two distance functions and what the Test component prints,
 * MultiKeyDictionary reads and IsSameOrSubclassOf. The assembly attribute below turns off parallel
 * runs for every test class, because all of them share the engine's static state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The library calls.
public class LibraryTests
{
    [Fact]
    public void FixedPointConversionsTruncateToStepsOf256()
    {
        // 1.5 × 256 = 384. -0.003 × 256 = -0.768 truncates to 0.
        Assert.Equal(384, Tools.ToFDVector(new Vector3(1.5f, -0.003f, 0)).x);
        Assert.Equal(0, Tools.ToFDVector(new Vector3(1.5f, -0.003f, 0)).y);
        // 384 × 512 / 256 = 768, the same as 1.5 × 2 = 3.
        Assert.Equal(768, Tools.Multiply(384, 512));
        Assert.Equal(-256, Tools.ToFDFloat(-1));
        // 3 × 1.5 = 4.5 truncates to 4.
        Assert.Equal(4, Tools.Multiply(new FDVector3(1, 2, 3), 1.5f).z);
        Assert.Equal(0.5f, Tools.ToVector(new FDVector3(128, 0, 0)).x);
    }

    [Fact]
    public void StringFormRoundTripsTwoVectors()
    {
        string s = Tools.ToString(new Vector3(1, 30, -2.5f), new Vector3(0, -1, 0));
        // Each vector becomes x,y,z in raw steps (30 × 256 = 7680, -2.5 × 256 = -640), and a colon
        // separates the two vectors.
        Assert.Equal("256,7680,-640:0,-256,0", s);
        Vector3[] v = Tools.ToVectors(s);
        Assert.Equal(new Vector3(1, 30, -2.5f), v[0]);
        Assert.Equal(Vector3.down, v[1]);
    }

    [Fact]
    public void DistancesAgreeAndTestComponentPrintsBoth()
    {
        // The raw 768 and 1024 are 3 and 4 units, which gives 5.
        Assert.Equal(5f, Tools.FDDistance(new FDVector3(0, 0, 0), new FDVector3(768, 0, 1024)));
        // Subtraction returns the squared raw length: 768² + 1024² = 1638400 = 1280².
        Assert.Equal(1280f * 1280f, Tools.Subtraction(new FDVector3(768, 0, 1024), new FDVector3(0, 0, 0)));
        Engine.Reset();
        GameObject target = Build.Go("Target");
        target.transform.position = new Vector3(3, 0, 4);
        Test test = Build.Add<Test>("Tester");
        test.target = target.transform;
        // The Tester prints the distance to the target from (3, 0, 4) twice in one frame.
        // Stripping \r makes the check independent of line endings.
        string printed = Play.Output(() => Program.Frames(1));
        Assert.Equal("5\n5\n", printed.Replace("\r", ""));
    }

    [Fact]
    public void MultiKeyDictionaryAddsInnerOnReadOnly()
    {
        var d = new MultiKeyDictionary<string, int, string>();
        Assert.False(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a"));
        // The inner dictionary for "a" is created by the read through the indexer, so the write
        // lands in it.
        d["a"][1] = "x";
        Assert.True(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a", 2));
    }

    [Fact]
    public void IsSameOrSubclassOf()
    {
        Assert.True(typeof(lanfaxiaoming).IsSameOrSubclassOf(typeof(HeroCommon)));
        Assert.True(typeof(HeroCommon).IsSameOrSubclassOf(typeof(HeroCommon)));
        Assert.False(typeof(HeroCommon).IsSameOrSubclassOf(typeof(lanfaxiaoming)));
    }
}
