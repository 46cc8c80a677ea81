/*
 * Base class for scene tests. Each instance sends Engine output to its own StringWriter, clears
 * DataManager.forceItem, seeds Unity's random with 1 and gets a unique temporary save folder. Save
 * writes the save file there before Start. Start builds a Host from the given arguments plus
 * "--save <folder>", Run feeds it command lines in order, and Dispose deletes the folder.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;

// A host scene on an empty save folder of the test's own; quiet unless Output is read.
public abstract class HostTest : IDisposable
{
    /// <summary>
    /// A GUID in the folder name keeps each test instance's saves apart.
    /// </summary>
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid());
    protected readonly StringWriter Output = new StringWriter();
    protected Host Host;

    protected HostTest()
    {
        // This is set before any Host exists, so everything the host prints lands in this test's
        // writer.
        Engine.Output = Output;
        DataManager.forceItem = null;
        // A fixed seed makes random choices, such as which shop item unlocks, repeat from run to
        // run.
        UnityEngine.Random.InitState(1);
    }

    protected Host Start(params string[] args)
    {
        // Start("--promo") yields ["--promo", "--save", SaveDir].
        string[] all = new string[args.Length + 2];
        args.CopyTo(all, 0);
        all[args.Length] = "--save";
        all[args.Length + 1] = SaveDir;
        Host = new Host(all);
        return Host;
    }

    protected void Save(string json)
    {
        Directory.CreateDirectory(SaveDir);
        File.WriteAllText(Path.Combine(SaveDir, "SaveFile.es3"), json);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    protected static string Text(string path)
    {
        // The method is static, so Host here names the Host type and Find is its static lookup.
        return Host.Find(path).GetComponent<TMP_Text>().text;
    }

    protected static bool Shown(string path)
    {
        return Host.Find(path).gameObject.activeInHierarchy;
    }

    public void Dispose()
    {
        // The folder exists only if Save or the host created it.
        if (Directory.Exists(SaveDir))
        {
            Directory.Delete(SaveDir, true);
        }
    }
}
