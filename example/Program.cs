/*
 * Starts the game from the command line, then drives it one typed line at a time. Main reads the
 * optional --data pair, registers and loads the scenes, and then loops over console input. Each
 * usable line is echoed and handed to Command, which sets simulated input, clicks UI or prints the
 * game state. Every stretch of game time goes through Run, so the game advances only inside a
 * command. The loop ends on quit, at the end of input, or once EngineLoop.QuitRequested turns
 * true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Yarn.Unity;

// The host's part: registers the scenes, loads the first one of the build list and turns typed
// lines into input. The game runs in simulated time, and only while a command says so.
static class Program
{
    /// <summary>
    /// The frame step handed to EngineLoop.Run with every duration, so a 0.1 s settle is 0.1 / 0.02
    /// = 5 steps' worth of time.
    /// </summary>
    const float FrameTime = 0.02f;
    // Frames run after each command so that its input takes effect
    const float Settle = 0.1f;

    /// <summary>
    /// Any argument other than a complete "--data DIR" pair prints the usage line and exits with 1,
    /// including a trailing "--data" with no directory after it.
    /// </summary>
    static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                // The pre-increment consumes the directory, so the loop does not see it as an
                // argument; a relative path resolves against the current directory.
                Application.persistentDataPath = Path.GetFullPath(args[++i]);
            }
            else
            {
                Console.WriteLine("usage: dotnet run --project example -- [--data DIR]");
                return 1;
            }
        }

        Scenes.Register();
        SceneManager.LoadScene(0);
        // Lets the first scene run for a moment before its name is reported.
        Run(Settle);
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + " (type help for the commands)");

        string line;
        // QuitRequested is tested before each read, so a command that makes the game quit ends the
        // session at once; ReadLine returns null at the end of piped input, which ends it too.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces and tabs collapse, so "  move  1 0   2" gives four words, and the
            // echo shows that normalised form.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without an echo, so a script fed
            // on stdin can carry notes.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + string.Join(" ", words));
            if (!Command(words))
            {
                break;
            }
        }
        Console.WriteLine("bye");
        return 0;
    }

    // Runs one typed command; false when the session ends
    static bool Command(string[] words)
    {
        // The command word is matched without regard to case; anything unmatched, or with bad
        // arguments, falls through to Help and the session goes on.
        switch (words[0].ToLowerInvariant())
        {
            case "quit":
                return false;
            case "state":
                State();
                return true;
            case "wait":
                // wait needs exactly one number, for example "wait 2" runs two seconds of game
                // time.
                if (Numbers(words, 1, out float[] wait))
                {
                    Run(wait[0]);
                    return true;
                }
                break;
            case "move":
                if (Numbers(words, 3, out float[] move))
                {
                    // The axes are held for the given time, then zeroed and settled. "move 1 0 2"
                    // walks right for 2 s and then stops for 0.1 s.
                    InputSim.SetAxis("MoveHorizontal", move[0]);
                    InputSim.SetAxis("MoveVertical", move[1]);
                    Run(move[2]);
                    InputSim.SetAxis("MoveHorizontal", 0);
                    InputSim.SetAxis("MoveVertical", 0);
                    Run(Settle);
                    return true;
                }
                break;
            case "click":
                if (words.Length > 1)
                {
                    // The rest of the words are rejoined with single spaces, so a name containing
                    // one space can be clicked.
                    Click(string.Join(" ", words, 1, words.Length - 1));
                    Run(Settle);
                    return true;
                }
                break;
            default:
                // A single word naming a Rewired action is pressed once; the name is passed on as
                // typed.
                if (words.Length == 1 && ReInput.mapping.GetAction(words[0]) != null)
                {
                    InputSim.PressAction(words[0]);
                    Run(Settle);
                    return true;
                }
                break;
        }
        Help();
        return true;
    }

    static void Run(float seconds)
    {
        EngineLoop.Run(seconds, FrameTime);
    }

    // Clicks the Button (or flips the Toggle) on the active GameObject of that name
    static void Click(string name)
    {
        // GameObject.Find sees only active objects, so buttons in a hidden menu report that no
        // button has that name.
        GameObject target = GameObject.Find(name);
        Selectable selectable = target != null ? target.GetComponent<Selectable>() : null;
        if (selectable == null)
        {
            Console.WriteLine("no active button named " + name);
        }
        else if (!selectable.interactable)
        {
            Console.WriteLine(name + " is not interactable");
        }
        else if (selectable is Button button)
        {
            button.onClick.Invoke();
        }
        else if (selectable is Toggle toggle)
        {
            // Setting isOn calls the toggle's onValueChanged listeners, as a real click would.
            toggle.isOn = !toggle.isOn;
        }
    }

    static void State()
    {
        // Each section is printed only when its object exists, so the output shrinks in the menu
        // and loading scenes.
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        LoadingScreenController loading = UnityEngine.Object.FindObjectOfType<LoadingScreenController>();
        if (loading != null)
        {
            Console.WriteLine("loading: " + loading.progressPercent.text);
        }

        PlayerFighter luna = UnityEngine.Object.FindObjectOfType<PlayerFighter>();
        if (luna != null)
        {
            Vector3 at = luna.transform.position;
            PlayerWaterController water = luna.GetComponent<PlayerWaterController>();
            // Water is a fraction scaled to a percent; for example, 0.456 prints as "46%".
            Console.WriteLine("luna: at (" + Show(at.x, "0.0") + ", " + Show(at.y, "0.0") + "), health " + Show(luna.Health, "0.#")
                + "/" + luna.MaxHealth + ", water " + Show(water.GetCurrentWaterPercent() * 100, "0") + "%");
        }
        foreach (EnemyController enemy in UnityEngine.Object.FindObjectsOfType<EnemyController>())
        {
            Console.WriteLine(enemy.name.ToLowerInvariant() + ": health " + Show(enemy.Health, "0.#") + "/" + enemy.maxHealth);
        }
        if (Inventory.PlayerInventory != null)
        {
            List<string> items = new List<string>();
            foreach (InventoryItem item in Inventory.PlayerInventory.Items)
            {
                items.Add(item.Name + " x" + item.Amount);
            }
            Console.WriteLine("inventory: " + (items.Count > 0 ? string.Join(", ", items) : "empty"));
        }
        if (PlayerTasks.Tasks != null)
        {
            Console.WriteLine("tasks: " + Join(PlayerTasks.Tasks.TaskList));
            Console.WriteLine("done: " + Join(PlayerTasks.Tasks.CompletedTasks));
        }
        if (AlertDisplay.MyAlertDisplay != null && AlertDisplay.MyAlertDisplay.alertBox.activeInHierarchy)
        {
            Console.WriteLine("alert: " + AlertDisplay.MyAlertDisplay.alertText.text);
        }
        foreach (PlayerAlertTrigger reach in UnityEngine.Object.FindObjectsOfType<PlayerAlertTrigger>())
        {
            if (!string.IsNullOrEmpty(reach.currentlyHoveringOver))
            {
                Console.WriteLine("can talk to: " + reach.currentlyHoveringOver);
            }
        }
        foreach (DialogueUI ui in UnityEngine.Object.FindObjectsOfType<DialogueUI>())
        {
            // The main runner is told apart by its object name; any other DialogueUI is reported
            // only while it shows a line.
            string label = ui.name == "DialogueRunner" ? "dialogue" : "help bubble";
            if (ui.CurrentLine != null)
            {
                Console.WriteLine(label + ": " + ui.CurrentLine);
            }
            else if (label == "dialogue")
            {
                Console.WriteLine("dialogue: none");
            }
        }
    }

    // Rounded for the console, without a "-0"
    static string Show(float value, string format)
    {
        string text = value.ToString(format, CultureInfo.InvariantCulture);
        // Strips a sign that rounds away. For example, -0.04 with "0.0" gives "-0.0", which parses
        // as 0 and prints as "0.0".
        return text.StartsWith("-") && float.Parse(text, CultureInfo.InvariantCulture) == 0 ? text.Substring(1) : text;
    }

    static string Join(List<Task> tasks)
    {
        List<string> names = new List<string>();
        foreach (Task task in tasks)
        {
            names.Add(task.ToString());
        }
        // An empty list prints as "none" rather than an empty string.
        return names.Count > 0 ? string.Join("; ", names) : "none";
    }

    static bool Numbers(string[] words, int count, out float[] numbers)
    {
        // The array is allocated before any check, so the out value is set even when false is
        // returned.
        numbers = new float[count];
        // The word count must match exactly, so "move 1 0" with no duration fails and prints the
        // help.
        if (words.Length != count + 1)
        {
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            // The invariant culture makes "0.5" parse on any locale, and "1,5" fails.
            if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
            {
                return false;
            }
        }
        return true;
    }

    static void Help()
    {
        Console.WriteLine("commands, one a line:");
        Console.WriteLine("  <Action>            press an input action (Interact, Melee, Throw, ContinueDialogue, TogglePauseScreen, ...)");
        Console.WriteLine("  click <Name>        click the button of that name");
        Console.WriteLine("  move <x> <y> <sec>  walk Luna in direction (x, y) for sec seconds");
        Console.WriteLine("  wait <sec>          let the game run");
        Console.WriteLine("  state               scene, Luna, the bee, inventory, tasks and open dialogue");
        Console.WriteLine("  quit");
    }
}
