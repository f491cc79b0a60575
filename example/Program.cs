// The host: plays Unity's part for the game. It builds the scene that Unity would load, calls Start,
// runs frames, and passes on what the player and the physics engine would do, typed one command a
// line on standard input. Saves go to the folder given as the first argument, else to save/ beside
// the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using PathologicalGames;
using proBrain2048;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Host.Build(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Host.Command(line);
}

public static class Host
{
    private static readonly HashSet<MonoBehaviour> s_started = new HashSet<MonoBehaviour>();
    private static MainMono s_main;

    /// <summary>Destroys what a previous build left, then builds the scene and runs its first frame.</summary>
    public static void Build(string saveDir)
    {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) Object.Destroy(go);
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
        new GameObject("Canvas");
        Transform plane = new GameObject("plane").transform;
        Transform group = new GameObject("BoxGroup").transform;
        group.parent = plane;
        PoolManager.Pools.Create("ObjPool");
        PoolManager.Pools.Create("UIPool");
        s_main = new GameObject("Main").AddComponent<MainMono>();
        s_main.m_tranBoxGroup = group;
        s_main.plane = plane;
        Frame();
    }

    /// <summary>Start once, then Update, on every enabled MonoBehaviour of an active object.</summary>
    public static void Frame()
    {
        foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (mb == null || !mb.enabled) continue;
            if (s_started.Add(mb)) __Call(mb, "Start");
            __Call(mb, "Update");
        }
    }

    public static Transform Box(int index) => s_main.m_tranBoxGroup.GetChild(index);

    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "drag":
                Input.mouseHeld = true;
                Input.mousePosition = new Vector3(F(1), Screen.height / 2, 0);
                Frame();
                break;
            case "release":
                Input.mouseHeld = false;
                Frame();
                break;
            case "move":
                Box((int)F(1)).position = new Vector3(F(2), F(3), F(4));
                Box((int)F(1)).GetComponent<Rigidbody>().Sleep();
                break;
            case "hit":
                __Hit(Box((int)F(1)), Box((int)F(2)));
                break;
            case "click":
                __Click(line.Trim().Substring(5).Trim());
                break;
            case "wait":
                for (int i = (int)Math.Round(F(1) / Time.deltaTime); i > 0; i--) Frame();
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("commands: drag PX | release | move I X Y Z | hit I J | click PATH | wait S | show | quit");
                break;
        }
    }

    /// <summary>The boxes, the game data, the open panels and the pool objects, with their texts and [buttons].</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < s_main.m_tranBoxGroup.childCount; i++)
        {
            GameObject box = Box(i).gameObject;
            string look = box.name == "box" ? box.GetComponent<MeshRenderer>().material.mainTexture.name : box.name;
            sb.AppendLine($"box {i}: {look} {box.transform.position}");
        }
        GameData data = GameDataManager.Instance.data;
        sb.AppendLine($"score {GameDataManager.Instance.score}  best {data.bestScore}  level {data.lv}  coins {PlayerPrefs.GetInt("Money")}");
        Transform canvas = GameObject.Find("Canvas").transform;
        for (int i = 0; i < canvas.childCount; i++)
        {
            sb.AppendLine($"panel {canvas.GetChild(i).name}:{__Texts(canvas.GetChild(i), "")}");
        }
        foreach (string pool in new[] { "ObjPool", "UIPool" })
        {
            Transform tran = PoolManager.Pools[pool].transform;
            for (int i = 0; i < tran.childCount; i++)
            {
                if (tran.GetChild(i).gameObject.activeSelf) sb.AppendLine($"{pool} {tran.GetChild(i).name}{__Texts(tran.GetChild(i), "")}");
            }
        }
        return sb.ToString();
    }

    private static string __Texts(Transform tran, string path)
    {
        Text text = tran.GetComponent<Text>();
        string s = text != null ? $" {path}=\"{text.text}\"" : tran.GetComponent<Button>() != null ? $" [{path}]" : "";
        for (int i = 0; i < tran.childCount; i++)
        {
            Transform child = tran.GetChild(i);
            if (child.gameObject.activeSelf) s += __Texts(child, path == "" ? child.name : path + "/" + child.name);
        }
        return s;
    }

    /// <summary>What the physics engine does on a contact: OnCollisionEnter on both boxes, if both colliders are on.</summary>
    private static void __Hit(Transform a, Transform b)
    {
        if (!a.GetComponent<Collider>().enabled || !b.GetComponent<Collider>().enabled) return;
        __Call(a.GetComponent<MonoBehaviour>(), "OnCollisionEnter", new Collision(b.gameObject));
        __Call(b.GetComponent<MonoBehaviour>(), "OnCollisionEnter", new Collision(a.gameObject));
    }

    /// <summary>The button at the path in the topmost open panel that has one.</summary>
    private static void __Click(string path)
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        for (int i = canvas.childCount - 1; i >= 0; i--)
        {
            Transform tran = canvas.GetChild(i).Find(path);
            if (tran != null && tran.gameObject.activeInHierarchy)
            {
                tran.GetComponent<Button>().onClick.Invoke();
                return;
            }
        }
        Console.WriteLine("no button " + path);
    }

    private static void __Call(MonoBehaviour mb, string method, params object[] args)
    {
        mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, args);
    }
}
