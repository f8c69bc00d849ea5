using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Plays through the start as a player would: typed command lines, then the screen or the objects read back.
/// </summary>
static class Play
{
    public static string Lines(params string[] lines) => string.Concat(lines.Select(Program.Execute));

    public static string Tap(string device, string control) => Lines($"press {device} {control}", "wait 0.05", $"release {device} {control}", "wait 0.05");

    /// <summary>
    /// Player 1 takes the keyboard's left half, player 2 the given option, then both land on the planet.
    /// </summary>
    public static void Match(string second = "keyboard leftArrow")
    {
        Program.Start();
        Tap("keyboard", "a");
        Tap(second.Split(' ')[0], second.Split(' ')[1]);
        Lines("wait 2");
    }

    public static GameObject Player(int index) => GameState.Players.Single(player => player.GetComponent<PlayerInput>().playerIndex == index);

    public static T Of<T>(int index) => Player(index).GetComponent<T>();

    public static Vector2 Position(int index) => Player(index).transform.position;
}
