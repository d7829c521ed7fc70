using System;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The user's input: each command acts as a person would, then lets one frame run.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command line; false ends the run.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                return true;
            case "type":
                Type(words[1], words.Length > 2 ? words[2] : "");
                break;
            case "click":
                Click(words[1]);
                break;
            case "slide":
                Slide(words[1], Number(words[2]));
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "press":
                Input.Press(words[1]);
                break;
            case "axis":
                string[] axis = rest.Split(' ');
                Input.SetAxis(string.Join(" ", axis.Take(axis.Length - 1)), Number(axis[axis.Length - 1]));
                return true;
            case "show":
                Screen.Show();
                return true;
            case "inspect":
                Screen.Inspect(rest);
                return true;
            case "remote":
                Remote(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return true;
        }
        Engine.RunFrame();
        return !Engine.QuitRequested;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds / Engine.FrameLength);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.RunFrame();
        }
    }

    static void Type(string name, string text)
    {
        InputField field = Screen.Find<InputField>(name);
        if (field == null)
        {
            return;
        }
        field.OnPointerClick(new PointerEventData(EventSystem.current));
        field.text = text;
    }

    static void Click(string name)
    {
        Button button = Screen.Find<Button>(name);
        if (button == null)
        {
            return;
        }
        if (!button.gameObject.activeInHierarchy)
        {
            Console.WriteLine(name + " is hidden");
        }
        else if (!button.IsInteractable())
        {
            Console.WriteLine(name + " is not interactable");
        }
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    static void Slide(string name, float value)
    {
        Slider slider = Screen.Find<Slider>(name);
        if (slider != null)
        {
            slider.value = value;
        }
    }

    static void Remote(string[] words)
    {
        switch (words[0])
        {
            case "room":
                PhotonServer.AddRemoteRoom(words[1], int.Parse(words[2]), words[3]);
                break;
            case "join":
                PhotonServer.RemoteJoin(words[1]);
                break;
            case "leave":
                PhotonServer.RemoteLeave(words[1]);
                break;
        }
    }
}
