// The host: what the Unity player would do. It builds the scene, runs frames and turns typed
// commands into touches and taps, printing what happens one event a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Drives the static scene that its constructor builds, turning command lines into frames, finger
/// changes, clicks and printed screens. The only state it keeps is the name of the last view it
/// reported.
/// </summary>
public class Host
{
    /// <summary>
    /// Starts empty, so the first step that yields a non-empty view name prints that name.
    /// </summary>
    private string viewName = string.Empty;

    public Host(string dataDir)
    {
        EngineLoop.Reset();
        EngineLoop.DataDir = dataDir;
        Scene.Build();
    }

    public void Execute(string line)
    {
        int hash = line.IndexOf('#');
        // Text from '#' on is dropped, and splitting with a null separator array breaks the rest
        // on any whitespace and removes empty pieces. So "  wait 0.5 # pause" becomes ["wait",
        // "0.5"].
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank line or a comment-only line ends here without effect.
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait": Wait(Number(words[1])); break;
            // The finger stays down at this x and y until release sets it to null.
            case "touch": Input.SetFinger(new Vector2(Number(words[1]), Number(words[2]))); break;
            case "release": Input.SetFinger(null); break;
            case "click": Click(words[1]); break;
            case "show": Show(); break;
            default: EngineLoop.Print("unknown command " + words[0]); break;
        }
    }

    static float Number(string word)
    {
        // The invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    public void Wait(float seconds)
    {
        // Seconds are turned into steps at 60 per second and rounded. So wait 0.5 runs 30 steps,
        // wait 1.5 runs 90, and a value that rounds to 0 runs none.
        for (int frames = (int)Math.Round(seconds * 60); frames > 0; frames--)
        {
            EngineLoop.Step();
            string name = ViewManager.Instance.GetViewName();
            // A view change is printed once, after the step in which it happens, rather than on
            // every step.
            if (name != viewName)
            {
                viewName = name;
                EngineLoop.Print("view " + name);
            }
        }
    }

    // a tap on a button, toggle or press-controller, refused where a player could not tap it
    public void Click(string name)
    {
        GameObject go = SceneKit.Find(name);
        Button button = go ? go.GetComponent<Button>() : null;
        Toggle toggle = go ? go.GetComponent<Toggle>() : null;
        ButtonPressController press = go ? go.GetComponent<ButtonPressController>() : null;
        // The click is refused when the object is missing or inactive in the hierarchy, while the
        // mask panel is active, when it has no button, toggle or press controller, or when its
        // Selectable is not interactable.
        if (!go || !go.activeInHierarchy || Scene.MaskPanel.activeSelf || (button == null && toggle == null && press == null)
            || (go.GetComponent<Selectable>() is Selectable selectable && !selectable.interactable))
        {
            EngineLoop.Print("refused click " + name);
            return;
        }
        if (button != null) button.onClick.Invoke();
        if (toggle != null) toggle.isOn = !toggle.isOn;
        if (press != null)
        {
            // Pointer down and then pointer up, in that order, stand for one short tap on the
            // press controller.
            press.OnPointerDown(new PointerEventData());
            press.OnPointerUp(new PointerEventData());
        }
    }

    public void Show()
    {
        // sound= shows the name of the mixer's current entry. When current is null, concatenation
        // adds nothing and the field is left empty.
        var lines = new List<string> { "screen " + viewName + " sound=" + Scene.Mixer.current?.name };
        ViewBase view = Array.Find(Scene.Views, v => v.name == viewName);
        // The view's root is walked at depth 0, so only its descendants are printed, never the
        // root's own line.
        if (view != null) Show(view.transform, 0, lines);
        foreach (string overlay in new[] { "GameManager", "PopWindowManager", "MuteButton" })
        {
            // These three root objects are printed with every screen. Walking them at depth 1
            // makes their own line appear, indented two spaces.
            Show(SceneKit.Find(overlay).transform, 1, lines);
        }
        lines.ForEach(EngineLoop.Print);
    }

    // the node if it is active and shows something (or holds what does), then its children
    static void Show(Transform node, int depth, List<string> lines)
    {
        if (!node.gameObject.activeInHierarchy) return;
        // Children are walked first and this node's line is then inserted at start, ahead of
        // theirs, so the output still reads parent before children.
        int start = lines.Count;
        foreach (Transform child in node) Show(child, depth + 1, lines);
        string line = depth > 0 ? Describe(node.gameObject) : null;
        // A node whose line is only its name is kept just when some descendant printed a line or
        // the node is Selectable. A null line drops the node, but lines added by its children
        // stay.
        if (line != null && (line != node.name || lines.Count > start || node.GetComponent<Selectable>() != null))
        {
            lines.Insert(start, new string(' ', depth * 2) + line);
        }
    }

    static string Describe(GameObject go)
    {
        string line = go.name;
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            // A disabled Image hides the node's own line, although its children are still listed.
            if (!image.enabled) return null;
            line += " sprite=" + (image.sprite != null ? image.sprite.name : "-");
            // fill= appears only below 1, with two decimals; for example, 0.25 prints as
            // fill=0.25.
            if (image.fillAmount < 1f) line += " fill=" + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        Text text = go.GetComponent<Text>();
        if (text != null) line += " text=\"" + text.text + "\"";
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) line += toggle.isOn ? " on" : " off";
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable) line += " disabled";
        SkeletonAnimation spine = go.GetComponent<SkeletonAnimation>();
        if (spine != null) line += " anim=" + spine.AnimationName;
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        // An alpha at or below 0 is reported as transparent.
        if (group != null && group.alpha <= 0f) line += " transparent";
        return line;
    }
}
