using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DeepJump;

/// <summary>
/// Does what the engine, the touch screen and the physics would do: runs frames, delivers taps,
/// clicks and drags as Unity's event system would, and sends trigger contacts to both objects.
/// </summary>
public static class Host
{
    /// <summary>Seconds of frames run after an action, so its effects show in the status line.</summary>
    public const float Settle = 0.6f;

    /// <summary>A fresh launch: every object gone, prefs read again from the file if one is named.</summary>
    public static void Launch(string prefsFile = null)
    {
        Engine.Reset();
        if (prefsFile != null)
        {
            PlayerPrefs.FilePath = prefsFile;
            PlayerPrefs.Load();
        }
        Scene.Build();
    }

    /// <summary>Runs one typed action; returns what the driver has to say about it, or null.</summary>
    public static string Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        string arg = words.Length > 1 ? words[1] : "";
        string said;
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return null;
            case "tap": said = Tap(); break;
            case "click": said = Click(arg); break;
            case "drag": said = Drag(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "land": said = Contact(Ball("collDown"), FloorCollider("collTile")); break;
            case "perfect": said = Contact(Ball("collDown"), FloorCollider("collPerfect")); break;
            case "miss": said = Contact(Ball("collDown"), Scene.Ground); break;
            case "hit": said = Contact(Ball("collBody"), Obstacle()); break;
            case "press": said = Contact(Ball("collDown"), Usable(FloorCollider("collButton")) ?? Scene.FinishButton.Find("collButton").GetComponent<Collider>()); break;
            case "coin": said = Contact(Ball("collZone"), LiveCoin()); break;
            default: return "unknown action: " + words[0];
        }
        Engine.Run(Settle);
        return said;
    }

    public static string Tap()
    {
        EventTrigger trigger = Scene.PlayTrigger;
        if (!Clickable(trigger)) return "the play area is not clickable now";
        Vector3 at = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        trigger.OnPointerDown(new PointerEventData(Scene.Events) { position = at });
        Input.SetMouse(at, true);
        Engine.Step(1f / 60f);
        Input.SetMouse(at, false);
        return null;
    }

    public static string Click(string name)
    {
        if (!Scene.Buttons.TryGetValue(name, out Button button)) return "no button " + name;
        if (!Clickable(button) || !button.interactable) return name + " is not clickable now";
        button.OnPointerClick(new PointerEventData(Scene.Events));
        return null;
    }

    /// <summary>Press, move by dx in one frame, release.</summary>
    public static string Drag(float dx)
    {
        Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 3f, 0);
        Input.SetMouse(from, true);
        Engine.Step(1f / 60f);
        Input.SetMouse(from + new Vector3(dx, 0, 0), true);
        Engine.Step(1f / 60f);
        Input.SetMouse(from + new Vector3(dx, 0, 0), false);
        Engine.Step(1f / 60f);
        return null;
    }

    /// <summary>A contact as the physics engine reports it: OnTriggerEnter on both objects.</summary>
    public static string Contact(Collider ball, Collider other)
    {
        if (Usable(ball) == null || Usable(other) == null) return "no contact";
        ball.gameObject.SendMessage("OnTriggerEnter", other);
        other.gameObject.SendMessage("OnTriggerEnter", ball);
        return null;
    }

    /// <summary>level=N score=N best=N coins=N progress=N% screen=NAME, read from what the game shows.</summary>
    public static string Status()
    {
        string level = Scene.TxtLevel.text == "" ? "bonus" : Scene.TxtLevel.text;
        int progress = Mathf.RoundToInt(Scene.ImgProgress.fillAmount * 100);
        return "level=" + level + " score=" + Scene.TxtScore.text + " best=" + Game_Controller.instance.GetBest()
            + " coins=" + Scene.TxtCoin.text + " progress=" + progress + "% screen=" + ScreenName();
    }

    public static string ScreenName()
    {
        if (Scene.CanvasDaily.enabled) return "daily";
        if (Scene.CanvasChest.enabled) return "chest";
        if (Scene.SecondChance.activeSelf) return "second-chance";
        if (Scene.BtnRestart.activeSelf) return "fail";
        if (Scene.BtnNext.activeSelf) return "finish";
        if (Scene.CanvasSkins.enabled) return "skins";
        if (Scene.CanvasEnviro.enabled) return "enviros";
        if (Scene.CanvasMain.enabled) return "menu";
        return "play";
    }

    static bool Clickable(Behaviour target)
    {
        Canvas canvas = target.GetComponentInParent<Canvas>();
        return Scene.Events.isActiveAndEnabled && target.isActiveAndEnabled && canvas != null && canvas.enabled;
    }

    static Collider Usable(Collider c)
    {
        return c != null && c.enabled && c.gameObject.activeInHierarchy ? c : null;
    }

    static Collider Ball(string name)
    {
        return Scene.Player.transform.Find("Coll/" + name).GetComponent<Collider>();
    }

    static Collider FloorCollider(string name)
    {
        Floor floor = Game_Controller.instance.Get_ActiveFloor();
        Transform t = floor == null ? null : floor.transform.Find("Coll/" + name);
        return t == null ? null : t.GetComponent<Collider>();
    }

    static Collider Obstacle()
    {
        foreach (Transform child in Scene.ActiveContainer)
        {
            Collider c = Usable(child.GetComponent<Collider>());
            if (c != null && child.gameObject.layer == LayerMask.NameToLayer("Obstacle")) return c;
        }
        return Usable(FloorCollider("collWall"));
    }

    static Collider LiveCoin()
    {
        foreach (Coin coin in UnityEngine.Object.FindObjectsOfType<Coin>())
        {
            Collider c = Usable(coin.GetComponent<Collider>());
            if (c != null) return c;
        }
        return null;
    }
}
