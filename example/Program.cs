/*
 * Reads commands from the console until input ends or the game asks to quit, and prints the screen
 * after each one. Start resets the Engine, registers the scenes and requests scene 0, but the
 * scene itself is only built at the end of the next frame. Command looks up the current scene's
 * components by object name on every call. So the same word does different things on the menu and
 * in the level, and a command whose object is missing is ignored. Show reads the screen back out
 * of those same named objects.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scenes, runs the frames, turns typed commands into the
/// input that the game's controls send, and prints what the screen shows after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        // Application.quitting is set by the menu's quit command, which ends the loop before the
        // next read.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line));
        }
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.MakeAssets();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // The first frame builds scene 0 after its LateUpdate, and the second runs the new
        // scripts' Start and their first Update.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Gives null when no active, undestroyed object has that name, which the null-conditional
    /// calls below treat as nothing to do.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name) is GameObject found ? found.GetComponent<T>() : default;

    static InputAction.CallbackContext Context(InputActionPhase phase, object value = null) => new InputAction.CallbackContext(phase, value);

    /// <summary>Sends one typed command, runs a frame (two when a scene loads) and shows the screen.</summary>
    public static string Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture makes "0.5" parse on any locale; a missing word throws
        // IndexOutOfRangeException, which is caught below.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        bool Switch() => words[1] == "on" ? true : words[1] == "off" ? false : throw new FormatException();
        var menu = Get<MainMenu>("MainMenu");
        var controller = Get<PlayerController>("Player");
        var hit = Get<PlayerHit>("Player");
        try
        {
            // While a MainMenu exists, every word gets the prefix "menu ", so "play 1" becomes
            // "menu play" and level commands such as "move" fall to the default; in the level,
            // plain "menu" only matches once ResultBox is active.
            switch (menu ? "menu " + words.FirstOrDefault() : words.FirstOrDefault())
            {
                case "menu play": menu.LoadLevel((int)Number(1)); break;
                case "menu resolution": Get<TMP_Dropdown>("Resolution").value = (int)Number(1); break;
                case "menu quality": Get<TMP_Dropdown>("Quality").value = (int)Number(1); break;
                case "menu fullscreen": Get<Toggle>("Fullscreen").isOn = Switch(); break;
                case "menu quit": menu.Quit(); break;
                case "move": controller?.OnMovement(Context(InputActionPhase.Performed, new Vector2(Number(1), Number(2)))); break;
                case "dodge": controller?.OnDodge(Context(InputActionPhase.Performed)); break;
                case "aim": controller?.OnAim(Context(Switch() ? InputActionPhase.Performed : InputActionPhase.Canceled)); break;
                // The hit is held for the given time: Started, then that many seconds of frames,
                // then Canceled, so "hit 0.5" releases after Math.Round(0.5 / Time.deltaTime)
                // frames.
                case "hit":
                    float seconds = Number(1);
                    hit?.OnHit(Context(InputActionPhase.Started));
                    Engine.Run(seconds);
                    hit?.OnHit(Context(InputActionPhase.Canceled));
                    break;
                case "stun": hit?.OnStun(Context(InputActionPhase.Performed)); break;
                case "swap": Get<PlayerWorldSwap>("Player")?.SwapWorlds(); break;
                case "target": controller?.OnTargetToggle(Context(InputActionPhase.Performed)); break;
                case "retarget": controller?.OnTargetChange(Context(InputActionPhase.Performed, new Vector2(Number(1), Number(2)))); break;
                case "wait": Engine.Run(Number(1)); break;
                case "menu" when GameObject.Find("ResultBox"): Get<ChallengeManager>("ChallengeManager").BackToMenu(); break;
                default: return "unknown command: " + line;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // Returns before any frame runs, so a malformed command leaves the game time
            // unchanged.
            return "missing or wrong value: " + line;
        }
        Engine.Frame();
        // ReferenceEquals is used because the Unity-style == treats the destroyed old menu as
        // null. A menu appearing or vanishing means a scene was built at the end of the last
        // frame, and the extra frame runs its Start.
        if (!ReferenceEquals(menu, Get<MainMenu>("MainMenu")))
        {
            Engine.Frame();
        }
        return Show();
    }

    /// <summary>
    /// Minutes and seconds, e.g. 75 s shows as 01:15.
    /// </summary>
    static string Clock(float seconds) => TimeSpan.FromSeconds(seconds).ToString("mm\\:ss");

    static string OnOff(bool on) => on ? "on" : "off";

    /// <summary>What the screen shows: the menu's rows and settings, or the level's state.</summary>
    public static string Show()
    {
        if (Get<MainMenu>("MainMenu"))
        {
            // ElementAtOrDefault makes a dropdown value outside its options show empty instead of
            // throwing.
            string Chosen(string name) => Get<TMP_Dropdown>(name).options.ElementAtOrDefault(Get<TMP_Dropdown>(name).value)?.text;
            // Only active rows under Highscores are listed, each as its level name and its time.
            var rows = GameObject.Find("Highscores").GetComponentsInChildren<Transform>().Where(t => t.name == "Row")
                .Select(r => r.Find("Levelname").GetComponent<TMP_Text>().text + "  " + r.Find("Time").GetComponent<TMP_Text>().text);
            return string.Join("\n", rows) + $"\nresolution {Chosen("Resolution")}  quality {Chosen("Quality")}  fullscreen {OnOff(Get<Toggle>("Fullscreen").isOn)}";
        }
        var player = GameObject.Find("Player");
        string text = $"time {Clock(Get<ChallengeManager>("ChallengeManager").timePassed)}";
        if (player)
        {
            text += $"  world {(player.GetComponent<PlayerWorldSwap>().inGhostWorld ? "ghost" : "human")}  player {player.transform.position}"
                + $"  health {player.GetComponent<Health>().currentHealth}  charge {player.transform.Find("ChargeBar").GetComponent<Slider>().value:F2}";
        }
        else
        {
            text += "  player dead";
        }
        // The gate counts as open when its object is active, since Find skips inactive objects.
        text += $"\ntorch {(Get<Torch>("Torch").lit ? "lit" : "out")}  gate {(GameObject.Find("Gate") ? "open" : "shut")}";
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            text += $"\n{(enemy.GetComponent<EnemyController>().IsShooter() ? "shooter" : "charger")} {enemy.transform.position} health {enemy.GetComponent<Health>().currentHealth}";
        }
        var result = GameObject.Find("ResultBox");
        if (result)
        {
            text += $"\n{result.transform.Find("Header").GetComponent<TMP_Text>().text} {result.transform.Find("Time").GetComponent<TMP_Text>().text}"
                + (result.transform.Find("NewHighscore").gameObject.activeSelf ? "  new best" : "");
        }
        return text;
    }
}
