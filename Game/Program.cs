/*
 * Drives the game without a screen from a text script on standard input. Start resets the engine,
 * registers the scene builders, loads Select and runs two frames. Each later line goes through
 * Execute, which queues a device value, invokes a named button, advances whole frames or returns
 * the Screen report. Screen reads the live objects of the active scene and ends with the
 * Engine.Played log, which Played empties so each entry prints once. Quit runs after the last line
 * and prints whatever was logged after the last report.
 */
using System;
using System.Linq;
using System.Text;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the scenes, reads a command a line (press, release, click, wait, show), runs the frames
/// and prints the screen. At the end of input OnApplicationQuit is sent.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // ReadLine gives null only at the end of input, which ends the loop; blank lines still
        // reach Execute and print nothing.
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
        Console.Write(Quit());
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Select");
        // The first frame builds the scene, the second starts it, so typed input finds it ready.
        Engine.Frame();
        Engine.Frame();
    }

    public static string Quit()
    {
        Engine.Quit();
        return Played();
    }

    /// <summary>
    /// Runs one command and returns what it prints.
    /// </summary>
    public static string Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "press":
            case "release":
                // The word-count test sits inside the predicate, so "press keyboard" with no
                // control matches no device and gets the same message as an unknown name; names
                // match without case, so "gamepad" finds Gamepad.
                var device = InputSystem.devices.FirstOrDefault(candidate => words.Length == 3 && candidate.name.Equals(words[1], StringComparison.OrdinalIgnoreCase));
                var control = device?[words[2]];
                if (control == null)
                {
                    return $"no such device control: {line}\n";
                }
                // This only queues the value: nothing in the game sees it until a later wait runs
                // a frame, so a press and a release with no wait between them land in the same
                // frame.
                InputSystem.QueueValue(control, words[0] == "press" ? 1 : 0);
                return "";
            case "click" when words.Length == 2:
                // Takes the first button whose name equals the word exactly, such as Detect1 or
                // Resume; a disabled one is reported, not invoked.
                var button = Object.FindObjectsByType<Button>(FindObjectsSortMode.None).FirstOrDefault(candidate => candidate.name == words[1]);
                if (button == null || !button.interactable)
                {
                    return button == null ? $"no button {words[1]} on the screen\n" : $"{words[1]} is disabled\n";
                }
                button.onClick.Invoke();
                return "";
            case "wait" when words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds):
                // The count is seconds / Engine.FrameTime rounded to even: with a frame time of
                // 0.02, "wait 0.05" gives 2.5 and runs 2 frames, and a zero or negative time runs
                // none. Invariant culture makes "0.5" parse the same under any locale.
                for (int frame = 0; frame < Math.Round(seconds / Engine.FrameTime); frame++)
                {
                    Engine.Frame();
                }
                return "";
            case "show" when words.Length == 1:
                return Screen();
        }
        // Also reached by a known verb with the wrong number of words, or by a wait time that does
        // not parse.
        return $"can't read \"{line}\": use press|release keyboard|mouse|gamepad CONTROL, click NAME, wait SECONDS or show\n";
    }

    /// <summary>
    /// Maps any angle above -540 into [-180, 180): 350 becomes (350 + 540) % 360 - 180 = -10.0,
    /// while 10 stays 10.0.
    /// </summary>
    static string Signed(float degrees) => ((degrees + 540) % 360 - 180).ToString("F1");

    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(go => go.name == name);

    static string Played()
    {
        string played = "played: " + (Engine.Played.Count == 0 ? "nothing" : string.Join(", ", Engine.Played)) + "\n";
        Engine.Played.Clear();
        return played;
    }

    public static string Screen()
    {
        var screen = new StringBuilder($"== {SceneManager.GetActiveScene().name} ==\n");
        foreach (var selector in Object.FindObjectsByType<PlayerInputSelector.PlayerInputSelector>(FindObjectsSortMode.None))
        {
            var dropdown = selector.GetComponentInChildren<TMP_Dropdown>();
            var detect = selector.GetComponentInChildren<Button>();
            // A value outside the option list, such as 0 when there are no options, prints none
            // instead of throwing.
            string choice = dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "none";
            screen.Append($"{selector.name}: options [{string.Join(" | ", dropdown.options.Select(option => option.text))}], choice {choice}, {detect.name} {(detect.interactable ? "enabled" : "disabled")}\n");
        }
        // Only the Game scene has a UIControl, so a Select report stops after the selectors.
        var ui = Object.FindAnyObjectByType<UIControl>();
        if (ui != null)
        {
            screen.Append($"timer {ui.timer.text}  score {ui.score.text}  time scale {Time.timeScale}\n");
            // Sorting by playerIndex keeps the order stable; index 0 prints as player 1 and also
            // picks that player's soda slider.
            foreach (var input in Object.FindObjectsByType<PlayerInput>(FindObjectsSortMode.None).OrderBy(player => player.playerIndex))
            {
                var player = input.gameObject;
                var character = player.GetComponent<Character>();
                var charge = player.GetComponent<PlayerCharge>();
                var slider = ui.sodaSliders[input.playerIndex];
                string state = string.Join(" ", new[]
                {
                    player.GetComponentInChildren<PhysicsCheck>().IsGround ? "grounded" : null,
                    character.IsFlying ? "flying" : null,
                    charge.IsCharging ? "charging" : null,
                    character.Invulnerable ? "invulnerable" : null
                }.Where(flag => flag != null));
                // The foreground image is built fully transparent, so the bar reads hidden until
                // something raises its alpha.
                string chargeBar = slider.fgImage.color.a > 0 ? slider.fgImage.fillAmount.ToString("F2") : "hidden";
                screen.Append($"player {input.playerIndex + 1} ({input.currentControlScheme}): position {(Vector2)player.transform.position} angle {Signed(player.transform.eulerAngles.z)}"
                    + $" facing {(player.transform.localScale.x < 0 ? "left" : "right")} soda {slider.slider.value:F1}/{slider.slider.maxValue} charge bar {chargeBar}"
                    + $" level {charge.ChargeLevel} {state}\n");
            }
            var boundary = Object.FindAnyObjectByType<GameBoundary>();
            var marker = Find("Marker(Clone)");
            screen.Append($"boundary radius {boundary.radius:F2}, markers at {((Vector2)marker.transform.position - boundary.center).magnitude:F2}\n");
            var settle = ui.m_SettleUI;
            // The winner is the first of the two pointer children that is active; with both
            // inactive it prints none.
            var winner = Enumerable.Range(0, 2).Where(i => settle.playerPointerRoot.GetChild(i).gameObject.activeSelf).Select(i => "player " + (i + 1));
            screen.Append($"results: transition at {settle.transition.anchoredPosition.x:F0} alpha {settle.transitionCanvas.alpha:F2}, main alpha {settle.mainCanvas.alpha:F2}, winner {winner.FirstOrDefault() ?? "none"}\n");
            screen.Append($"pause menu {(PauseManager.m_Instance.pausemenu.activeSelf ? "shown" : "hidden")}\n");
            for (int i = 1; i <= 2; i++)
            {
                bool on = Find("View" + i).activeSelf;
                screen.Append($"sub camera {i}: {(on ? "on, rotation " + Signed(Find("Cam" + i).transform.eulerAngles.z) : "off")}\n");
            }
            // A null entry in the target list prints as gone.
            screen.Append($"camera group: {string.Join(", ", Object.FindAnyObjectByType<CinemachineTargetGroup>().Targets.Select(target => target == null ? "gone" : target.name))}\n");
            var effects = EffectControl.Instance.transform;
            screen.Append("effects:");
            for (int i = 0; i < effects.childCount; i++)
            {
                var effect = effects.GetChild(i);
                screen.Append($" {effect.name} {(Vector2)effect.position}{(effect.GetComponent<Animator>().currentState != null ? " playing" : "")}");
            }
            screen.Append("\n");
        }
        return screen.Append(Played()).ToString();
    }
}
