using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DG.Tweening;
using SYVORIX;
using SYVORIX.UIFrame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A player's actions on the running game, one line each: "tap NAME" presses the control of that
/// name (a grid's item by its caption, shown in brackets), "swipe LETTERS" draws a word on the wheel, "type NAME TEXT" enters text into a field and
/// "back" is the Android back key. Taps reach the top dialog, or the screen when no dialog is open.
/// </summary>
public static class PlayerInput
{
    // Where the last action began, among the coroutines and Invokes started.
    static int s_Mark;

    static AY_ViewManager Views
    {
        get { return AY_ViewManager.main; }
    }

    /// <summary>
    /// Does one action; returns what went wrong, or null.
    /// </summary>
    public static string Do(string line)
    {
        s_Mark = EngineLoop.started;
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string command = words[0];
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        if (command == "tap" && rest.Length > 0)
        {
            return Tap(rest);
        }
        if (command == "swipe" && rest.Length > 0)
        {
            return Swipe(rest);
        }
        if (command == "type" && rest.Length > 0)
        {
            string[] field = rest.Split(new[] { ' ' }, 2);
            return Type(field[0], field.Length > 1 ? field[1] : string.Empty);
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
        Component control = Find<Selectable>(name);
        if (control == null)
        {
            control = FindItem(name);
        }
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
    /// A grid's item is named by its caption.
    /// </summary>
    static Component FindItem(string caption)
    {
        AY_View top = Top();
        if (top != null)
        {
            foreach (AY_GridView.AY_GridItemViewBase item in top.GetComponentsInChildren<AY_GridView.AY_GridItemViewBase>())
            {
                if (item.data != null && item.data.caption == caption)
                {
                    return item;
                }
            }
        }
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
    /// The view that takes the player's taps: the top dialog (the last opened, also where two of a
    /// name are open), else the screen.
    /// </summary>
    public static AY_View Top()
    {
        return Views.GetDialogCount() > 0 ? Views.GetDialog(Views.GetDialogCount() - 1) : Views.GetCurrScreen();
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
    /// Runs frames until the game has settled: until the view taking taps, and the wheel on it, have
    /// been ready, and the last action's short delayed calls (up to two seconds; longer ones are
    /// timers) and the tweens that end have ended (or three seconds have passed, since some views
    /// animate for ever), for ten frames, or twenty seconds have passed. Each frame leaves the
    /// network a moment.
    /// </summary>
    public static void Settle()
    {
        int ready = 0;
        for (int i = 0; i < 1200 && ready < 10 && !EngineLoop.quitRequested; i++)
        {
            EngineLoop.Step();
            Thread.Sleep(1);
            AY_View top = Top();
            CoreController core = top != null ? top.GetComponentInChildren<CoreController>() : null;
            bool idle = !Views.IsTransiting() && Views.interactable && top != null && top.interactable && (core == null || core.IsInteractable())
                && (i >= 180 || (!EngineLoop.Delaying(s_Mark, 2f) && !Tweening()));
            ready = idle ? ready + 1 : 0;
        }
    }

    static bool Tweening()
    {
        List<Tween> tweens = DOTween.PlayingTweens();
        return tweens != null && tweens.Exists(t => t.Loops() >= 0);
    }

    /// <summary>
    /// The current screen and the open dialogs, and the views opened inside them, each with its
    /// active controls (a toggle with its state), the texts it shows and the letters on its wheel.
    /// </summary>
    public static string Describe()
    {
        StringBuilder text = new StringBuilder();
        foreach (AY_View view in Views.GetCurrViews())
        {
            foreach (AY_UIView shown in view.GetComponentsInChildren<AY_UIView>())
            {
                text.Append(shown is AY_ScreenView ? "screen " : shown == view ? "dialog " : "  view ").Append(shown.viewName ?? shown.name);
                text.AppendLine(shown.interactable ? string.Empty : " (disabled)");
                List<string> controls = new List<string>();
                List<string> texts = new List<string>();
                List<string> wheel = new List<string>();
                foreach (Component c in shown.GetComponentsInChildren<Component>())
                {
                    if (c.GetComponentInParent<AY_UIView>() != shown)
                    {
                        continue;
                    }
                    string s = c is Text ? ((Text)c).text : c is TMP_Text ? ((TMP_Text)c).text : null;
                    if (!string.IsNullOrEmpty(s))
                    {
                        texts.Add("\"" + s.Replace("\n", " ") + "\"");
                    }
                    if (c is Selectable)
                    {
                        controls.Add(c is Toggle ? c.name + (((Toggle)c).isOn ? "(on)" : "(off)") : c.name);
                    }
                    if (c is AY_GridView.AY_GridItemViewBase && ((AY_GridView.AY_GridItemViewBase)c).data != null)
                    {
                        controls.Add("[" + ((AY_GridView.AY_GridItemViewBase)c).data.caption + "]");
                    }
                    if (c is CharButton)
                    {
                        wheel.Add(((CharButton)c).CharacterText);
                    }
                }
                text.Append("  controls: ").AppendLine(string.Join(" ", controls));
                text.Append("  texts: ").AppendLine(string.Join(" ", texts));
                if (wheel.Count > 0)
                {
                    text.Append("  wheel: ").AppendLine(string.Join(" ", wheel));
                }
            }
        }
        return text.ToString();
    }
}
