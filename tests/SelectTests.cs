/*
 * Covers input selection and routing: the selectors on the selection screen, the spawned players'
 * control schemes and settings, pause, and how keys map to schemes and actions. Program.Start
 * opens the selection screen, taps are fed through Play.Tap, and the results are read from the
 * "show" text or directly from components. Play.Match("gamepad buttonSouth") starts a match with a
 * gamepad as the second player instead of the default keyboard.
 */
using System.Collections.Generic;
using System.Linq;
using PlayerInputSelector;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SelectTests
{
    [Fact]
    public void SelectLoadsWithTheFirstSelectorDetectingAndQuitPlaysItsClip()
    {
        Program.Start();
        string screen = Play.Lines("wait 1", "show");
        Assert.Contains("== Select ==", screen);
        Assert.Contains("Selector1: options [], choice none, Detect1 disabled", screen);
        Assert.Contains("Selector2: options [], choice none, Detect2 enabled", screen);
        Assert.Contains("sound quit", Program.Quit());
    }

    [Fact]
    public void EachPlayerClaimsAnOptionAndAClashKeepsTheSelection()
    {
        Program.Start();
        // Neither a mouse click nor z, which no scheme binds, selects anything.
        Play.Tap("mouse", "leftButton");
        Play.Tap("keyboard", "z");
        Assert.Contains("Selector1: options [], choice none, Detect1 disabled", Play.Lines("show"));

        // After a, Selector1 has a choice and the detection moves to Selector2, which is shown the
        // same options.
        Play.Tap("keyboard", "a");
        string screen = Play.Lines("show");
        Assert.Contains("Selector1: options [Keyboard, Left], choice Keyboard, Left, Detect1 enabled", screen);
        Assert.Contains("Selector2: options [Keyboard, Left], choice none, Detect2 disabled", screen);

        // A second a clashes with player 1's choice: the screen stays on Select and Selector2
        // keeps the same choice.
        Play.Tap("keyboard", "a");
        screen = Play.Lines("wait 0.5", "show");
        Assert.Contains("== Select ==", screen);
        Assert.Contains("Selector2: options [Keyboard, Left], choice Keyboard, Left, Detect2 enabled", screen);

        // Restarts Detect2, and then leftArrow confirms player 2 and loads the game.
        Play.Lines("click Detect2");
        Play.Tap("keyboard", "leftArrow");
        Assert.Contains("== Game ==", Play.Lines("show"));
    }

    [Fact]
    public void PlayersSpawnPairedAtTheStartWithTheirSettings()
    {
        Play.Match("gamepad buttonSouth");
        // Player 1 takes KeyboardLeft, and player 2 takes the gamepad that the match was started
        // with.
        Assert.Equal(new[] { "KeyboardLeft", "Gamepad" }, Enumerable.Range(0, 2).Select(i => Play.Of<PlayerInput>(i).currentControlScheme));
        Assert.Equal(new[] { "Player1(Clone)", "Player2(Clone)" }, Enumerable.Range(0, 2).Select(i => Play.Player(i).name));
        Assert.Null(Engine.Objects.FirstOrDefault(go => go.name == "EditorOnly"));

        var settings = GlobalSettings.SO;
        var body = Play.Of<Rigidbody2D>(1);
        var character = Play.Of<Character>(1);
        // The spawned player's body and Character copy these values from GlobalSettings.SO.
        Assert.Equal((settings.playerMass, settings.playerGrivatyScale), (body.mass, body.gravityScale));
        Assert.Equal(settings.playerInvulnerableDuration, character.invulnerableDuration);
        Assert.Equal((settings.playerSodaStability_K, settings.playerSodaStability_B), (character.m_SodaStability_K, character.m_SodaStability_B));

        Program.Start();
        Play.Tap("keyboard", "a");
        string screen = Play.Lines("press keyboard leftArrow", "wait 0.02", "show");
        Assert.Contains("player 1 (KeyboardLeft): position (0.00, 13.00)", screen);
        Assert.Contains("player 2 (KeyboardRight): position (0.00, 13.00)", screen);
        Assert.Contains($"soda {settings.playerSodaValueInit:F1}/{settings.playerSodaValueMax}", screen);
        Assert.Contains("camera group: Player1(Clone), Player2(Clone)", screen);
        Play.Lines("wait 0.05");
        // Dropping player 2 to height -40 must switch on only sub camera 2.
        Play.Player(1).transform.position = new Vector3(0, -40, 0);
        screen = Play.Lines("wait 0.05", "show");
        Assert.Contains("sub camera 1: off", screen);
        Assert.Contains("sub camera 2: on", screen);
    }

    [Fact]
    public void PauseStopsTheRoundUntilPausedAgainOrResumed()
    {
        Play.Match();
        string screen = Play.Tap("keyboard", "escape") + Play.Lines("show", "wait 1", "show");
        // Split yields one more part than there are matches, so Length - 1 counts occurrences;
        // both "show" outputs must contain the pause line and the same timer at time scale 0.
        Assert.Equal(2, screen.Split("pause menu shown").Length - 1);
        Assert.Equal(2, screen.Split("timer 2.08  score 0:0  time scale 0").Length - 1);

        Play.Tap("keyboard", "escape");
        Assert.Contains("pause menu hidden", Play.Lines("show"));
        Assert.Equal(1, Time.timeScale);

        // Enter opens the pause menu as well, and the Resume button closes it and restores time
        // scale 1.
        Play.Tap("keyboard", "enter");
        Assert.Contains("pause menu shown", Play.Lines("show"));
        Play.Lines("click Resume");
        Assert.Contains("pause menu hidden", Play.Lines("show"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void KeysReachOnlyThePlayerWhoseSchemeBindsThem()
    {
        Play.Match();
        Vector2 first = Play.Position(0), second = Play.Position(1);
        // The right arrow must move only player 2, by more than two units, and leave player 1
        // where it was.
        Play.Lines("press keyboard rightArrow", "wait 0.5", "release keyboard rightArrow", "wait 0.2");
        Assert.Equal(first, Play.Position(0));
        Assert.True(Play.Position(1).x > second.x + 2);
    }

    [Fact]
    public void ControlsBelongToTheFirstSchemeThatBindsThem()
    {
        Program.Start();
        var controller = PlayerInputController.Instance;
        // Where several schemes bind the same control, the first one that binds it wins, and a
        // control that no scheme binds gives null.
        Assert.Equal("KeyboardLeft", controller.GetScheme(Keyboard.current["escape"]));
        Assert.Equal("KeyboardRight", controller.GetScheme(Keyboard.current["upArrow"]));
        Assert.Equal("Gamepad", controller.GetScheme(Gamepad.current["dpad/left"]));
        Assert.Null(controller.GetScheme(Keyboard.current["z"]));
        Assert.Null(controller.GetScheme(Mouse.current.leftButton));
    }

    [Fact]
    public void ButtonAndValueActionsReportTheirPhases()
    {
        Play.Match();
        var seen = new List<string>();
        Play.Of<PlayerInput>(0).onActionTriggered += context =>
            seen.Add($"{context.action.name} {(context.started ? "started" : context.performed ? "performed" : "canceled")} {context.ReadValue<float>()}");

        Play.Lines("press keyboard f", "wait 0.05", "release keyboard f", "wait 0.05");
        Assert.Equal(new[] { "Attack started 1", "Attack performed 1", "Attack canceled 0" }, seen);

        seen.Clear();
        // While d and a are both held, the axis reads 0, so both actions cancel at that point and
        // start again at -1 once d is released.
        Play.Lines("press keyboard d", "wait 0.05", "press keyboard a", "wait 0.05", "release keyboard d", "wait 0.05", "release keyboard a", "wait 0.05");
        Assert.Equal(new[]
        {
            "Move started 1", "Move performed 1", "PoopDirection started 1", "PoopDirection performed 1",
            "Move canceled 0", "PoopDirection canceled 0",
            "Move started -1", "Move performed -1", "PoopDirection started -1", "PoopDirection performed -1",
            "Move canceled 0", "PoopDirection canceled 0"
        }, seen);
    }
}
