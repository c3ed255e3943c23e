using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SYVORIX.UIFrame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A player's actions on the running game, one line each: "tap NAME" presses the control of that
/// name, "swipe LETTERS" draws a word on the wheel, "type NAME TEXT" enters text into a field and
/// "back" is the Android back key. Taps reach the top dialog, or the screen when no dialog is open.
/// </summary>
public static class PlayerInput
{
    static AY_ViewManager Views
    {
        get { return AY_ViewManager.main; }
    }

    /// <summary>
    /// Does one action; returns what went wrong, or null.
    /// </summary>
    public static string Do(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : string.Empty;
        if (command == "tap" && words.Length > 1)
        {
            return Tap(words[1]);
        }
        if (command == "swipe" && words.Length > 1)
        {
            return Swipe(words[1]);
        }
        if (command == "type" && words.Length > 1)
        {
            return Type(words[1], words.Length > 2 ? words[2] : string.Empty);
        }
        if (command == "back")
        {
            Input.PressKey(KeyCode.Escape);
            return null;
        }
        return "unknown command: " + line;
    }

    /// <summary>
    /// The pointer goes down on the control and is lifted over it.
    /// </summary>
    public static string Tap(string name)
    {
        Selectable control = Find<Selectable>(name);
        if (control == null)
        {
            return "no control named " + name;
        }
        EventSystem events = EventSystem.current;
        if (events == null)
        {
            return "input is off";
        }
        events.PointerDown(control.gameObject);
        events.PointerUp(control.gameObject);
        return null;
    }

    /// <summary>
    /// A finger goes down on the wheel's letter showing the first letter, passes over the letters
    /// showing the others, each letter once, and is lifted.
    /// </summary>
    public static string Swipe(string letters)
    {
        List<CharButton> wheel = new List<CharButton>();
        foreach (CharButton button in Top().GetComponentsInChildren<CharButton>())
        {
            wheel.Add(button);
        }
        EventSystem events = EventSystem.current;
        if (events == null)
        {
            return "input is off";
        }
        for (int i = 0; i < letters.Length; i++)
        {
            CharButton letter = wheel.Find(b => string.Equals(b.CharacterText, letters[i].ToString(), StringComparison.OrdinalIgnoreCase));
            if (letter == null)
            {
                events.PointerUp(null);
                return "no letter " + letters[i] + " on the wheel";
            }
            wheel.Remove(letter);
            if (i == 0)
            {
                events.PointerDown(letter.ClickArea.gameObject);
            }
            else
            {
                events.PointerEnter(letter.HoverArea.gameObject);
            }
        }
        events.PointerUp(null);
        return null;
    }

    /// <summary>
    /// The field is selected, the text typed, and the edit ended as the keyboard's done key does.
    /// </summary>
    public static string Type(string name, string text)
    {
        InputField field = Find<InputField>(name);
        if (field == null)
        {
            return "no input field named " + name;
        }
        BaseEventData data = new BaseEventData(EventSystem.current);
        field.OnSelect(data);
        field.text = text;
        field.onEndEdit.Invoke(field.text);
        field.OnDeselect(data);
        return null;
    }

    /// <summary>
    /// The view that takes the player's taps: the top dialog, else the screen.
    /// </summary>
    public static AY_View Top()
    {
        return Views.GetCurrScreenOrDialog();
    }

    static T Find<T>(string name) where T : Component
    {
        AY_View top = Top();
        if (top != null)
        {
            foreach (T control in top.GetComponentsInChildren<T>())
            {
                if (control.name == name)
                {
                    return control;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Runs frames until the game has settled: at least `frames`, then until the views have been
    /// still for half a second. Each frame leaves the network a moment.
    /// </summary>
    public static void Settle(int frames = 120)
    {
        int still = 0;
        for (int i = 0; i < 3600 && (i < frames || still < 30) && !EngineLoop.quitRequested; i++)
        {
            EngineLoop.Step();
            Thread.Sleep(1);
            still = Views != null && !Views.IsTransiting() && Views.interactable ? still + 1 : 0;
        }
    }

    /// <summary>
    /// The current screen and the open dialogs, each with its active controls and the texts it shows.
    /// </summary>
    public static string Describe()
    {
        StringBuilder text = new StringBuilder();
        foreach (AY_View view in Views.GetCurrViews())
        {
            text.Append(view is AY_ScreenView ? "screen " : "dialog ").Append(view.viewName).AppendLine();
            List<string> controls = new List<string>();
            foreach (Selectable control in view.GetComponentsInChildren<Selectable>())
            {
                controls.Add(control.name);
            }
            text.Append("  controls: ").AppendLine(string.Join(" ", controls));
            List<string> shown = new List<string>();
            foreach (Component label in view.GetComponentsInChildren<Component>())
            {
                string s = label is Text ? ((Text)label).text : label is TMP_Text ? ((TMP_Text)label).text : null;
                if (!string.IsNullOrEmpty(s))
                {
                    shown.Add("\"" + s.Replace("\n", " ") + "\"");
                }
            }
            text.Append("  texts: ").AppendLine(string.Join(" ", shown));
        }
        return text.ToString();
    }
}
