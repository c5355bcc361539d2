// The example host: it does the engine's part. It loads scene 0, then reads commands until the
// input ends or the game quits, playing frames and turning each command into what a player does.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main hands each input line to Run, which turns the first word, checked together with the word
/// count, into one action on objects looked up by name.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Scenes.Register();
        Engine.LoadNow(0);
        // The quit check runs before each read, so no line is taken once the game has quit; a null
        // from ReadLine at the end of input also stops the loop.
        string line;
        while (!Engine.Quitted && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>
    /// Missing names are reported here, so callers only test for null and return.
    /// </summary>
    static GameObject Named(string name)
    {
        GameObject o = GameObject.Find(name);
        if (o == null) Console.WriteLine("no " + name + " in the scene");
        return o;
    }

    /// <summary>
    /// The invariant culture parses "0.5" the same under any locale; text that is no number makes
    /// float.Parse throw.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The finger on the ball: a mouse message to Raider, within a frame.</summary>
    static void Finger(string message)
    {
        GameObject ball = Named("Raider");
        if (ball != null) Engine.Frame(() => ball.SendMessage(message));
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject a = null, b = null;
        // An empty line returns silently; a known word with the wrong word count falls to default
        // and prints the help.
        switch (w.Length == 0 ? "" : w[0])
        {
            case "":
                return;
            case "wait" when w.Length == 2:
                Engine.Play(Number(w[1]));
                return;
            // With three words b stays null, so the selection is cleared; "click A OnClick B"
            // selects B, then sends OnClick to A.
            case "click" when w.Length == 3 || w.Length == 4:
                // The second lookup runs only if the first succeeds, so only the first missing
                // name is reported.
                if ((a = Named(w[1])) == null || (w.Length == 4 && (b = Named(w[3])) == null)) return;
                Engine.Frame(() =>
                {
                    EventSystem.current.SetSelectedGameObject(b);
                    a.SendMessage(w[2]);
                });
                return;
            case "set" when w.Length == 3:
                if ((a = Named(w[1])) == null) return;
                // A Slider wins when both components exist; a Toggle takes "on" as true and any
                // other word as false.
                if (a.GetComponent<Slider>() != null) a.GetComponent<Slider>().value = Number(w[2]);
                else if (a.GetComponent<Toggle>() != null) a.GetComponent<Toggle>().isOn = w[2] == "on";
                else Console.WriteLine(w[1] + " is no Slider or Toggle");
                return;
            case "press" when w.Length == 1:
                Finger("OnMouseDown");
                return;
            case "drag" when w.Length == 3:
                // The position is set before the message, so OnMouseDrag sees the new point.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0f);
                Finger("OnMouseDrag");
                return;
            case "release" when w.Length == 1:
                Finger("OnMouseUp");
                return;
            case "touch" when w.Length == 2:
                if ((a = Named("Raider")) == null || (b = Named(w[1])) == null) return;
                Engine.Frame(() =>
                {
                    Engine.Trigger(a, b, true);
                    Engine.Trigger(a, b, false);
                });
                return;
            case "hit" when w.Length == 3:
                if ((a = Named(w[1])) == null || (b = Named(w[2])) == null) return;
                Engine.Frame(() => Engine.Collide(a, b));
                return;
            case "show" when w.Length == 1:
                Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                foreach (Canvas c in UnityEngine.Object.FindObjectsOfType<Canvas>())
                {
                    // Only enabled canvases are listed; the Text list below ignores that flag.
                    if (c.enabled) Console.WriteLine("canvas: " + c.name);
                }
                foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(t.name + ": " + t.text);
                return;
            default:
                Console.WriteLine("commands: wait S | click OBJECT METHOD [SELECTED] | set OBJECT VALUE | press | drag X Y | release | touch NAME | hit NAME OTHER | show");
                return;
        }
    }
}
