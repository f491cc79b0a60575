using System;
using System.IO;
using System.Reflection;
using proBrain2048;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, in a new save folder unless one is given, with the game's
/// singletons made anew as in a new process. What the game and the stand-ins print goes to Output.
/// </summary>
static class Play
{
    public static StringWriter Output;

    public static string Start(string game = null, string hd = null, string dir = null)
    {
        foreach (Type t in new[] { typeof(MainManager), typeof(GameDataManager), typeof(UIManager), typeof(ToolsManager), typeof(HD_DataManager), typeof(Const) })
        {
            typeof(Singleton<>).MakeGenericType(t).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        dir ??= Directory.CreateTempSubdirectory().FullName;
        if (game != null) File.WriteAllText(Path.Combine(dir, "GameData.json"), game);
        if (hd != null) File.WriteAllText(Path.Combine(dir, "HD_JsonData.json"), hd);
        Console.SetOut(Output = new StringWriter());
        Host.Build(dir);
        return dir;
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Host.Command(command);
    }

    /// <summary>A saved board of two boxes of one type at the given level.</summary>
    public static string TwoBoxes(int lv, int type) =>
        $"{{\"lv\":{lv},\"ListPos\":[[0,0.5,8],[1,0.5,8]],\"ListRota\":[[0,0,0,1],[0,0,0,1]],\"ListType\":[{type},{type}]}}";
}
