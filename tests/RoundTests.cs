/*
 * Checks the round flow on the game screen: the timer and boundary shrink, losing by leaving the
 * boundary, results, restart, reselect, sub cameras and music. Each test reads the text that
 * Play.Lines returns from "show", and the Line helper picks out single lines from it. Most tests
 * start with Play.Match, while the music test starts from Program.Start so that it sees the music
 * across the scene change.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Anchors at the start of any line (Multiline), with the prefix escaped so it matches
    /// literally, and returns that whole line; when no line matches, Match.Value is the empty
    /// string.
    /// </summary>
    static string Line(string screen, string start) => Regex.Match(screen, $"^{Regex.Escape(start)}.*$", RegexOptions.Multiline).Value;

    [Fact]
    public void TheTimerCountsAndAfter45SecondsTheBoundaryShrinksTo50()
    {
        Play.Match();
        // The timer already reads 2.xx right after Play.Match.
        Assert.Matches(@"^timer 2\.\d\d  score 0:0", Line(Play.Lines("show"), "timer"));
        string screen = Play.Lines("wait 43.5", "show");
        Assert.Contains("timer 45.58", screen);
        // At 45.58 s the boundary radius and its markers are partway down, at 59.1x.
        Assert.Matches(@"boundary radius 59\.1\d, markers at 59\.1\d", screen);
        screen = Play.Lines("wait 10", "show");
        // Ten seconds later, both the radius and the markers sit at 50, allowing a reading just
        // under 50.00.
        Assert.Matches(@"boundary radius (49\.9\d|50\.00), markers at 50\.0\d", screen);
    }

    [Fact]
    public void APlayerOutsideTheBoundaryLosesOnceAndTheResultsShowTheWinner()
    {
        Play.Match();
        // Putting player 2 at height 70 places it outside the boundary, which gives player 1 the
        // point.
        Play.Player(1).transform.position = new Vector3(0, 70, 0);
        string screen = Play.Lines("wait 0.5", "show");
        Assert.Contains("score 1:0", screen);
        string timer = Line(screen, "timer");
        Assert.Contains("winner none", screen);
        // The results must not be on show yet, half a second after the loss.
        Assert.DoesNotContain("transition at 1920 alpha 0.00", screen);

        screen = Play.Lines("wait 2", "show");
        // The timer line is unchanged two seconds later, so the timer stops once a player loses.
        Assert.Equal(timer, Line(screen, "timer"));
        Assert.Contains("results: transition at -1920 alpha 0.00, main alpha 1.00, winner player 1", screen);
    }

    [Fact]
    public void AClickRestartsTheRoundAndKeepsTheScores()
    {
        Play.Match();
        // Player 1 leaves the boundary, so player 2 scores and the score becomes 0:1.
        Play.Player(0).transform.position = new Vector3(0, 70, 0);
        Play.Lines("wait 2.5");
        // After the click, the timer is back at 0, both players are reset to (0, 13) with zero
        // velocity and the starting soda, and the score is kept.
        string screen = Play.Lines("press mouse leftButton", "wait 0.05", "release mouse leftButton", "show");
        Assert.Contains("timer 0.00  score 0:1", screen);
        Assert.Contains("player 1 (KeyboardLeft): position (0.00, 13.00)", screen);
        Assert.Contains("player 2 (KeyboardRight): position (0.00, 13.00)", screen);
        Assert.Equal(Vector2.zero, Play.Of<Rigidbody2D>(0).linearVelocity);
        Assert.Equal(GlobalSettings.SO.playerSodaValueInit, Play.Of<PlayerController>(0).SodaValue);

        screen = Play.Lines("wait 1", "show");
        Assert.Matches(@"timer 1\.0\d  score 0:1", screen);
        Assert.Contains("main alpha 0.00", screen);
    }

    [Fact]
    public void ReselectReturnsToSelectionKeepingOneSoundManager()
    {
        Play.Match();
        // Going back to selection must leave exactly one SoundManager after the scene change.
        Assert.Contains("== Select ==", Play.Lines("click Reselect", "wait 0.1", "show"));
        Assert.Single(Object.FindObjectsByType<SoundManager>(FindObjectsSortMode.None));
        // Once player 1 picks the gamepad, the k key is expected to confirm player 2 and start a
        // new match with fresh scores.
        Play.Tap("gamepad", "buttonSouth");
        Assert.Contains("Selector1: options [Gamepad], choice Gamepad", Play.Lines("show"));
        Play.Tap("keyboard", "k");
        string screen = Play.Lines("show");
        Assert.Contains("score 0:0", screen);
        Assert.Contains("player 1 (Gamepad)", screen);
        Assert.Contains("player 2 (KeyboardRight)", screen);
    }

    [Fact]
    public void ASubCameraFollowsAPlayerOutOfViewOrUpsideDown()
    {
        Play.Match();
        Assert.Contains("sub camera 1: off", Play.Lines("show"));
        // Height 30 is outside the view, so the sub camera turns on with a rotation near 0.
        Play.Player(0).transform.position = new Vector3(0, 30, 0);
        Assert.Matches(@"sub camera 1: on, rotation -?0\.\d", Play.Lines("wait 0.05", "show"));
        // At (10.4, -1), on the side of the planet, the sub camera rotates by about -90.
        Play.Player(0).transform.position = new Vector3(10.4f, -1, 0);
        Assert.Matches(@"sub camera 1: on, rotation -9\d\.\d", Play.Lines("wait 0.05", "show"));
        Play.Player(0).transform.position = new Vector3(0, 10.5f, 0);
        Assert.Contains("sub camera 1: off", Play.Lines("wait 0.05", "show"));
    }

    [Fact]
    public void MusicLoopsOncePerSceneUntilStopped()
    {
        Program.Start();
        // The music starts looping once on the selection screen and does not restart when the game
        // scene loads; the scene change also leaves a single BGMManager.
        Assert.Contains("played: sound music (loop)\n", Play.Lines("show"));
        Play.Tap("keyboard", "a");
        Play.Tap("gamepad", "buttonSouth");
        Assert.Contains("played: sound music (loop)\n", Play.Lines("show"));
        Assert.Single(Object.FindObjectsByType<BGMManager>(FindObjectsSortMode.None));
        Play.Tap("keyboard", "escape");
        Assert.Contains("sound music stopped", Play.Lines("click StopMusic", "show"));
    }
}
