// Stand-in for the user and the device (the Unity player's input): plays an input file's lines between frames.
//   wait S                  go on running frames for S seconds
//   click NAME[#n]          OnClick to the (n-th) active object NAME (a path A#n/B too), as a tap does; waits up to 10 s
//   type NAME TEXT          sets NAME's UIInput value; {sms} is the last SMS code the web stand-in sent
//   key escape              the back key down for one frame
//   drag NAME X             a press on NAME moved to X (0 left .. 1 right of the screen), released a frame later
//   native OBJECT METHOD ARG  UnitySendMessage from native code
//   touch NAME down|up      a finger goes down on (or is lifted over) the active object NAME, as push-to-talk is held
//   pause true|false        OnApplicationPause(bool) to every active script, as the engine does going to/from the background;
//                           no frames run from pause true to pause false
//   focus true|false        OnApplicationFocus(bool) to every active script, as the engine does losing/getting focus
//   drop login|room         the stand-in login server (or game-room server) closes every client link; the login
//                           server, holding none, the next one it accepts
//   talk                    a tablemate, a second user of the voice service in the table's voice room, talks (2 s)
//   screen                  prints the active objects, indented, with texts, sprite names, text-list lines and toggle values
// Blank lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Server;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

public sealed class InputScript
{
    const double FindTimeout = 10;

    readonly string[] m_lines;
    readonly StandInServers m_servers;
    readonly WebService m_web;
    readonly Stopwatch m_clock = Stopwatch.StartNew();
    int m_next;
    double m_waitUntil;
    double m_findSince = -1;
    bool m_dragging;

    public InputScript(string file, StandInServers servers)
    {
        m_lines = File.ReadAllLines(file);
        m_servers = servers;
        m_web = servers.Web;
    }

    /// <summary>Between the lines pause true and pause false: the app is in the background, no frames run.</summary>
    public bool Paused { get; private set; }

    public bool Done
    {
        get { return m_next >= m_lines.Length; }
    }

    /// <summary>Runs the lines that are due, between two frames.</summary>
    public void Step()
    {
        if (m_dragging)
        {
            m_dragging = false;
            Input.SetMouseButtonUp(0);
            Input.SetTouches();
        }
        while (!Done && m_clock.Elapsed.TotalSeconds >= m_waitUntil)
        {
            string line = m_lines[m_next].Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                m_next++;
                continue;
            }
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            if (!Run(words[0], rest))
            {
                return;
            }
            m_next++;
            if (words[0] != "wait" && words[0] != "screen")
            {
                // one action a frame, as a hand: what it opens has started before the next line
                return;
            }
        }
    }

    // false while the line waits for its object
    bool Run(string verb, string rest)
    {
        switch (verb)
        {
            case "wait":
                Debug.Log("Player: wait " + rest);
                m_waitUntil = m_clock.Elapsed.TotalSeconds + double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            case "click":
                {
                    GameObject go = FindOrWait(rest);
                    if (go == null)
                    {
                        return m_findSince < 0;
                    }
                    Debug.Log("Player: click " + rest);
                    UICamera.Notify(go, "OnClick", null);
                    return true;
                }
            case "type":
                {
                    string[] parts = rest.Split(new[] { ' ' }, 2);
                    GameObject go = FindOrWait(parts[0]);
                    if (go == null)
                    {
                        return m_findSince < 0;
                    }
                    string text = parts.Length > 1 ? parts[1].Replace("{sms}", m_web.LastSmsCode ?? string.Empty) : string.Empty;
                    Debug.Log("Player: type " + parts[0] + " " + text);
                    UIInput field = go.GetComponent<UIInput>();
                    if (field == null)
                    {
                        Debug.Log("Player: " + parts[0] + " is no input");
                        return true;
                    }
                    field.value = text;
                    return true;
                }
            case "key":
                Debug.Log("Player: key " + rest);
                if (rest == "escape")
                {
                    Input.SetKeyDown(KeyCode.Escape);
                }
                return true;
            case "drag":
                {
                    string[] parts = rest.Split(' ');
                    GameObject go = FindOrWait(parts[0]);
                    if (go == null)
                    {
                        return m_findSince < 0;
                    }
                    Debug.Log("Player: drag " + rest);
                    float x = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) * UnityEngine.Screen.width;
                    UICamera.hoveredObject = go;
                    Input.SetMouseButtonDown(0);
                    Input.SetTouches(new Touch(0, new Vector2(x, UnityEngine.Screen.height / 2f), TouchPhase.Moved));
                    m_dragging = true;
                    return true;
                }
            case "native":
                {
                    string[] parts = rest.Split(new[] { ' ' }, 3);
                    GameObject go = GameObject.Find(parts[0]);
                    Debug.Log("Player: native " + rest + (go == null ? " (no such object)" : string.Empty));
                    if (go != null && parts.Length > 1)
                    {
                        go.SendMessage(parts[1], parts.Length > 2 ? parts[2] : string.Empty, SendMessageOptions.DontRequireReceiver);
                    }
                    return true;
                }
            case "touch":
                {
                    string[] parts = rest.Split(new[] { ' ' }, 2);
                    GameObject go = FindOrWait(parts[0]);
                    if (go == null)
                    {
                        return m_findSince < 0;
                    }
                    Debug.Log("Player: touch " + rest);
                    UICamera.hoveredObject = go;
                    Input.SetTouches(new Touch(0, new Vector2(), parts.Length > 1 && parts[1] == "up" ? TouchPhase.Ended : TouchPhase.Began));
                    return true;
                }
            case "pause":
            case "focus":
                Debug.Log("Player: " + verb + " " + rest);
                Paused = verb == "pause" ? rest == "true" : Paused;
                foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
                {
                    ((GameObject)o).SendMessage(verb == "pause" ? "OnApplicationPause" : "OnApplicationFocus", rest == "true", SendMessageOptions.DontRequireReceiver);
                }
                return true;
            case "drop":
                Debug.Log("Player: drop " + rest);
                if (rest == "login")
                {
                    m_servers.Login.DropAll();
                }
                else if (rest == "room")
                {
                    m_servers.GameRoom.DropAll();
                }
                return true;
            case "talk":
                {
                    // the user's tablemate at the stand-in game-room server
                    RoomUser mate = null;
                    foreach (GameRoom room in m_servers.GameRoom.Rooms)
                    {
                        RoomUser[] users;
                        lock (room)
                        {
                            users = room.Users.ToArray();
                        }
                        foreach (RoomUser user in users)
                        {
                            if (!user.IsStandIn && user.Table != null)
                            {
                                foreach (RoomUser other in user.Table.Seated)
                                {
                                    mate = other != user ? other : mate;
                                }
                            }
                        }
                    }
                    Debug.Log("Player: talk" + (mate == null || GotyeManager.Instance == null ? " (no tablemate)" : " from " + mate.UserID));
                    if (mate != null && GotyeManager.Instance != null)
                    {
                        gotye.GotyeAPI voice = new gotye.GotyeAPI();
                        voice.Init(GotyeManager.appKey, "tablemate");
                        voice.Login(mate.UserID.ToString(), null);
                        voice.EnterRoom(GotyeManager.Instance.room);
                        gotye.GotyeMessage message = new gotye.GotyeMessage();
                        message.Receiver = GotyeManager.Instance.room;
                        message.Type = gotye.GotyeMessageType.Audio;
                        message.Duration = 2000;
                        voice.SendMessage(message);
                    }
                    return true;
                }
            case "screen":
                Console.Write(Screen());
                return true;
            default:
                Debug.Log("Player: unknown input line: " + verb + " " + rest);
                return true;
        }
    }

    // The object NAME or NAME#n; null while waiting for it (m_findSince >= 0), or when the wait ran out.
    GameObject FindOrWait(string name)
    {
        GameObject go;
        try
        {
            go = Find(name);
        }
        catch (Exception e) when (e is FormatException || e is OverflowException)
        {
            Debug.Log("Player: " + name + ": NAME#n wants n a number from 1, line skipped");
            m_findSince = -1;
            return null;
        }
        double now = m_clock.Elapsed.TotalSeconds;
        if (go != null)
        {
            m_findSince = -1;
            return go;
        }
        if (m_findSince < 0)
        {
            m_findSince = now;
        }
        else if (now - m_findSince > FindTimeout)
        {
            Debug.Log("Player: " + name + " did not appear in " + FindTimeout + " s");
            m_findSince = -1;
        }
        return null;
    }

    // A/B/C as GameObject.Find; a part NAME#n takes the n-th active one of that name (among the children
    // of the part before it); a bad n throws FormatException.
    static GameObject Find(string name)
    {
        if (name.IndexOf('#') < 0)
        {
            return GameObject.Find(name);
        }
        List<GameObject> found = null;
        foreach (string part in name.Split('/'))
        {
            int hash = part.IndexOf('#');
            string partName = hash < 0 ? part : part.Substring(0, hash);
            List<GameObject> next = new List<GameObject>();
            foreach (GameObject go in found == null ? ActiveObjects() : Children(found))
            {
                if (go.name == partName)
                {
                    next.Add(go);
                }
            }
            int n = hash < 0 ? 1 : int.Parse(part.Substring(hash + 1));
            if (n < 1)
            {
                throw new FormatException(part);
            }
            found = hash < 0 ? next : (n <= next.Count ? new List<GameObject> { next[n - 1] } : new List<GameObject>());
        }
        return found.Count > 0 ? found[0] : null;
    }

    static List<GameObject> Children(List<GameObject> parents)
    {
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject parent in parents)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                if (parent.transform.GetChild(i).gameObject.activeSelf)
                {
                    list.Add(parent.transform.GetChild(i).gameObject);
                }
            }
        }
        return list;
    }

    // The active objects, each root's tree depth first.
    static List<GameObject> ActiveObjects()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            GameObject go = (GameObject)o;
            if (go.transform.parent == null)
            {
                AddTree(go.transform, list, null, 0);
            }
        }
        return list;
    }

    static void AddTree(Transform t, List<GameObject> list, StringBuilder text, int depth)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        list.Add(t.gameObject);
        if (text != null)
        {
            text.Append(' ', depth * 2).Append(t.name).Append(Describe(t.gameObject)).Append('\n');
        }
        for (int i = 0; i < t.childCount; i++)
        {
            AddTree(t.GetChild(i), list, text, depth + 1);
        }
    }

    static string Describe(GameObject go)
    {
        StringBuilder s = new StringBuilder();
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(label.text))
        {
            s.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        }
        UIInput input = go.GetComponent<UIInput>();
        if (input != null)
        {
            s.Append(" [").Append(input.value).Append(']');
        }
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
        {
            s.Append(" <").Append(sprite.spriteName).Append('>');
        }
        if (sprite != null && sprite.atlas != null)
        {
            s.Append(" @").Append(sprite.atlas.name);
        }
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null)
        {
            s.Append(toggle.value ? " (on)" : " (off)");
        }
        UITextList lines = go.GetComponent<UITextList>();
        if (lines != null)
        {
            s.Append(" {").Append(string.Join(" | ", lines.lines)).Append('}');
        }
        return s.ToString();
    }

    /// <summary>What the display would show: each active root's tree of active objects.</summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder("---- screen (" + Application.loadedLevelName + ") ----\n");
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            GameObject go = (GameObject)o;
            if (go.transform.parent == null)
            {
                AddTree(go.transform, new List<GameObject>(), text, 0);
            }
        }
        return text.Append("---- end of screen ----\n").ToString();
    }
}
