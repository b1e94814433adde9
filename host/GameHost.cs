using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.game.app;
using GetOverIt;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The engine's part, as the boot scene and the Unity player would play it: the data and save paths, the Canvas and
/// the GameLoop object (both kept across scene loads), the menu scene's objects when it loads, frames, the back key,
/// button presses and a text print of the screen.
/// </summary>
public class GameHost
{
    public const string MenuSceneName = "Scene-Menu_Lightmap";

    public Transform canvas { get; private set; }

    /// <summary>
    /// Creates what the boot scene holds and lets the game start; the GameLoop's Awake builds the app.
    /// </summary>
    public void Boot(string savePath)
    {
        Application.persistentDataPath = Path.GetFullPath(savePath);
        Directory.CreateDirectory(Application.persistentDataPath);
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == MenuSceneName)
            {
                BuildMenuScene();
            }
        };

        var root = new GameObject("Canvas");
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        UnityEngine.Object.DontDestroyOnLoad(root);
        canvas = root.transform;

        var loop = new GameObject("GameLoop");
        UnityEngine.Object.DontDestroyOnLoad(loop);
        loop.AddComponent<GameLoop>();
    }

    /// <summary>
    /// The menu scene is an engine scene and is not written: it loads empty, so its part is played here with the
    /// objects the game looks up in it (MenuControl with its camera controller and the character preview).
    /// </summary>
    static void BuildMenuScene()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var cameraController = camera.AddComponent<MainMenuCameraController>();

        var character = new GameObject("Character");
        var characterControl = character.AddComponent<CharacterControl>();
        characterControl.m_characters = new CharacterControl.Item[0];
        characterControl.m_knives = new CharacterControl.Item[0];
        characterControl.m_boxes = new CharacterControl.Item[0];

        var menu = new GameObject("MenuControl");
        menu.SetActive(false);
        var menuControl = menu.AddComponent<MenuControl>();
        menuControl.m_characterControl = characterControl;
        typeof(MenuControl).GetField("mainMenuCamera", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(menuControl, cameraController);
        menu.SetActive(true);
    }

    public void Frames(float seconds)
    {
        EngineRunner.RunSeconds(seconds);
    }

    public void Back()
    {
        EngineRunner.PressKey(KeyCode.Escape);
        EngineRunner.Frame();
    }

    /// <summary>
    /// Presses the interactable button on screen with that object name; with several, the Nth of those (1-based, in
    /// screen order) or else the last one, which is drawn above the others. Returns false when there is none. Input is
    /// not blocked by what is drawn above a button (an alert does not shield the views under it).
    /// </summary>
    public bool Press(string name, int index = 0)
    {
        var buttons = OnScreenTree(canvas)
            .Select(t => t.GetComponent<Button>())
            .Where(b => b != null && b.gameObject.name == name && b.interactable)
            .ToList();
        if (buttons.Count == 0)
        {
            return false;
        }
        var button = index > 0 && index <= buttons.Count ? buttons[index - 1] : buttons[buttons.Count - 1];
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // As the engine's event system does: a failing click handler is logged and the app goes on.
            Debug.LogException(e);
        }
        return true;
    }

    /// <summary>
    /// Swipes the main menu to the next page (+1, a finger drag to the left) or the previous one (-1).
    /// </summary>
    public bool Swipe(int direction)
    {
        var snap = canvas.GetComponentsInChildren<HorizontalScrollSnap>().FirstOrDefault(s => s.gameObject.activeInHierarchy);
        if (snap == null)
        {
            return false;
        }
        // Dragging the finger to the left shows the next page.
        snap.OnEndDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(-direction * 300f, 0f) });
        return true;
    }

    static Transform Pages(HorizontalScrollSnap snap)
    {
        var scroll = snap.GetComponent<ScrollRect>();
        return scroll != null && scroll.content != null ? scroll.content : snap.transform;
    }

    /// <summary>
    /// Active, not faded out by a CanvasGroup, and not on a scroll snap page outside its viewport.
    /// </summary>
    static bool OnScreen(Transform node)
    {
        if (!node.gameObject.activeInHierarchy)
        {
            return false;
        }
        for (var child = node; child.parent != null; child = child.parent)
        {
            var group = child.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f)
            {
                return false;
            }
            var snap = child.parent.GetComponentInParent<HorizontalScrollSnap>();
            if (snap != null && Pages(snap) == child.parent && child.GetSiblingIndex() != snap.CurrentPage)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The active views under the canvas with their texts, buttons, sliders and toggles, one per line.
    /// </summary>
    public string Screen()
    {
        var text = new StringBuilder();
        for (int i = 0; i < canvas.childCount; i++)
        {
            var view = canvas.GetChild(i);
            if (OnScreen(view))
            {
                text.AppendLine("== " + view.name);
                Print(view, 1, text);
            }
        }
        return text.ToString();
    }

    static void Print(Transform node, int depth, StringBuilder text)
    {
        foreach (var child in Children(node))
        {
            if (!OnScreen(child))
            {
                continue;
            }
            var line = Describe(child.gameObject);
            if (line != null)
            {
                text.Append(' ', depth * 2).AppendLine(line);
            }
            Print(child, line != null ? depth + 1 : depth, text);
        }
    }

    /// <summary>
    /// A node's children in reading order: top to bottom, then left to right (lists place their items by position,
    /// not by sibling order); children at the same place keep their order.
    /// </summary>
    static IEnumerable<Transform> Children(Transform node)
    {
        var children = new List<Transform>();
        for (int i = 0; i < node.childCount; i++)
        {
            children.Add(node.GetChild(i));
        }
        return children.OrderBy(c => -c.localPosition.y).ThenBy(c => c.localPosition.x);
    }

    static IEnumerable<Transform> OnScreenTree(Transform node)
    {
        foreach (var child in Children(node))
        {
            if (OnScreen(child))
            {
                yield return child;
                foreach (var below in OnScreenTree(child))
                {
                    yield return below;
                }
            }
        }
    }

    static string Describe(GameObject gameObject)
    {
        var button = gameObject.GetComponent<Button>();
        if (button != null)
        {
            return "[" + gameObject.name + "]" + (button.interactable ? "" : " (disabled)");
        }
        var label = gameObject.GetComponent<Text>();
        if (label != null && !string.IsNullOrEmpty(label.text))
        {
            return gameObject.name + ": " + label.text;
        }
        var tmp = gameObject.GetComponent<TMP_Text>();
        if (tmp != null && !string.IsNullOrEmpty(tmp.text))
        {
            return gameObject.name + ": " + tmp.text;
        }
        var slider = gameObject.GetComponent<Slider>();
        if (slider != null)
        {
            return gameObject.name + ": " + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
        var toggle = gameObject.GetComponent<Toggle>();
        if (toggle != null)
        {
            return gameObject.name + ": " + (toggle.isOn ? "on" : "off");
        }
        var image = gameObject.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            return gameObject.name + ": <" + image.sprite.name + ">";
        }
        return null;
    }
}
