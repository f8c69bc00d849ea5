using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SelectTests
{
    [Fact]
    public void SelectLoadsWithTheFirstSelectorDetecting()
    {
        Program.Start();
        Program.Execute("wait 1");
        string screen = Program.Execute("show");
        Assert.Contains("== Select ==", screen);
        Assert.Contains("Selector1: options [], choice none, Detect1 disabled", screen);
        Assert.Contains("Selector2: options [], choice none, Detect2 enabled", screen);
    }
}
