// Plays Unity's part: loads the first scene, then turns each typed command into input or game time.
// Commands: key, right, left, click NAME, enter NAME, exit NAME, wait SECONDS, show, quit.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
var first = args.Length > 0 ? args[0] : "Title";
if (first == "Main")
{
    // Main plays the song that the Hub's GlobalManager holds.
    SceneManager.LoadScene("Hub");
    Engine.Frame();
}
SceneManager.LoadScene(first);
Engine.Frame();

string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 2);
    var argument = parts.Length > 1 ? parts[1] : "";
    var target = GameObject.Find(argument);
    switch (parts[0])
    {
        case "key":
            Input.PressKey();
            break;
        case "right":
            Input.PressMouseButton(1);
            break;
        case "left":
            Input.PressMouseButton(0);
            break;
        case "click" or "enter" or "exit" when target == null:
            Console.WriteLine("no active object named " + argument);
            break;
        case "click":
            ExecuteEvents.Click(target);
            break;
        case "enter":
            ExecuteEvents.Enter(target);
            break;
        case "exit":
            ExecuteEvents.Exit(target);
            break;
        case "wait":
            Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
            continue;
        case "show":
            foreach (var shown in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                var text = shown.GetComponent<Text>();
                var color = text?.color ?? shown.GetComponent<RawImage>()?.color ?? shown.GetComponent<SpriteRenderer>()?.color;
                Console.WriteLine($"         {shown.name} at {shown.position}" + (text != null ? $" \"{text.text}\"" : "") + (color != null ? $" alpha {color.Value.a:0.00}" : ""));
            }
            break;
        case "quit":
            return;
        case "":
            break;
        default:
            Console.WriteLine("unknown command: " + line);
            break;
    }
    Engine.Frame();
}
