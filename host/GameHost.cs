// The host example: stands in for Unity's player, which loads the boot scene and feeds input and
// frames. It makes the boot scene's bare named objects, adds the game's entry and steps frames;
// input, triggers and collisions (the physics engine's part) are delivered by name.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameHost {

    // The boot scene: the entry's object with Canvas, UICamera and an EventSystem, and the game scene's Obstacle and PreventFall.
    public static CBallEntry Boot() {
        Player.Reset();
        GameObject root = new GameObject("CBallEntry");
        GameObject canvas = Child(root, "Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        Child(root, "UICamera").AddComponent<Camera>();
        Child(root, "EventSystem").AddComponent<EventSystem>();
        new GameObject("Obstacle");
        new GameObject("PreventFall").AddComponent<BoxCollider2D>();
        return root.AddComponent<CBallEntry>();
    }

    static GameObject Child(GameObject parent, string name) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // Steps frames until the condition holds or the simulated time runs out.
    public static bool RunUntil(Func<bool> done, float seconds) {
        for (int i = 0; i < seconds * 60; i++) {
            if (done()) return true;
            Player.Step();
        }
        return done();
    }

    public static bool MainMenuShown() {
        MainPanel main = WEntry.instance == null ? null : WEntry.instance.GetLogic<MainPanel>();
        return main != null && main.isOpened;
    }

    // A plain stand-in of the renderer: the open panels under the canvas with their active texts and buttons.
    public static string Screen() {
        StringBuilder sb = new StringBuilder();
        Transform canvas = WEntry.instance.transform.Find("Canvas");
        foreach (Transform panel in canvas) {
            if (!panel.gameObject.activeSelf) continue;
            sb.Append('[').Append(panel.name).Append("]\n");
            Describe(panel, sb);
        }
        return sb.ToString();
    }

    static void Describe(Transform t, StringBuilder sb) {
        foreach (Transform child in t) {
            if (!child.gameObject.activeSelf) continue;
            Text text = child.GetComponent<Text>();
            Button button = child.GetComponent<Button>();
            Image image = child.GetComponent<Image>();
            if (text != null) sb.Append("  ").Append(child.name).Append(": ").Append(text.text).Append('\n');
            else if (button != null) sb.Append("  ").Append(child.name).Append(button.interactable ? " (button" : " (button, off").Append(Sprite(image)).Append(")\n");
            else if (image != null) sb.Append("  ").Append(child.name).Append(" (image").Append(Sprite(image)).Append(")\n");
            Describe(child, sb);
        }
    }

    static string Sprite(Image image) {
        return image != null && image.sprite != null ? " " + image.sprite.name : "";
    }

    // The world outside the UI: each active object with its position, and its sprite, colour, velocity and layer where it has them.
    public static string World(GameObject only) {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in only != null ? new[] { only } : Player.Roots()) {
            if (root != WEntry.instance.gameObject && root.name != "[DOTween]") Place(root.transform, "", sb);
        }
        return sb.ToString();
    }

    static void Place(Transform t, string indent, StringBuilder sb) {
        sb.Append(indent).Append(t.name).Append(' ').Append(Numbers(t.position.x, t.position.y));
        SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
        if (sprite != null) sb.Append(" sprite ").Append(sprite.sprite != null ? sprite.sprite.name : "none").Append(" colour ").Append(Numbers(sprite.color.r, sprite.color.g, sprite.color.b));
        Rigidbody2D body = t.GetComponent<Rigidbody2D>();
        if (body != null) sb.Append(" velocity ").Append(Numbers(body.velocity.x, body.velocity.y));
        if (t.gameObject.layer != 0) sb.Append(" layer ").Append(t.gameObject.layer);
        sb.Append('\n');
        foreach (Transform child in t) {
            if (child.gameObject.activeSelf) Place(child, indent + "  ", sb);
        }
    }

    static string Numbers(params float[] values) {
        return "(" + string.Join(", ", Array.ConvertAll(values, v => v.ToString("0.##", CultureInfo.InvariantCulture))) + ")";
    }

    // One command of the host's input: returns false on quit.
    public static bool Command(string line, Action<string> print) {
        string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return true;
        switch (a[0]) {
        case "click": if (!Player.Click(Need(a[1]))) print("nothing handled the click on " + a[1]); break;
        case "down": Player.PointerDown(Need(a[1])); break;
        case "up": Player.PointerUp(Need(a[1])); break;
        case "move": Player.MovePointer(new Vector2(Num(a[1]), Num(a[2]))); break;
        case "key": Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
        case "wait": Player.Run(Num(a[1])); break;
        case "trigger": Player.Trigger(Need(a[1]), Need(a[2]), a.Length < 4 || a[3] != "exit"); break;
        case "collide": Player.Collide(Need(a[1]), Need(a[2]), new Vector2(Num(a[3]), Num(a[4])), a.Length > 5 && a[5] == "stay"); break;
        case "gui": Player.GuiButton(line.Trim().Substring(4)); break;
        case "focus": Player.Focus(a[1] == "on"); break;
        case "pause": Player.Pause(a[1] == "on"); break;
        case "show": print(Screen()); break;
        case "world": print(World(a.Length > 1 ? Need(a[1]) : null)); break;
        case "quit": return false;
        default: print("unknown command: " + a[0]); break;
        }
        Player.Step();
        return true;
    }

    // NAME is the first active object so named; NAME#N the N-th (from 0) of those that share the name.
    static GameObject Need(string name) {
        string[] parts = name.Split('#');
        GameObject[] all = Player.FindAll(parts[0]);
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        if (n >= all.Length) throw new ArgumentException("no active object named " + name);
        return all[n];
    }

    static float Num(string s) {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
