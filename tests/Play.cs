// Runs the game through the host, as a user types commands, and keeps what it prints.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Play
{
    public readonly List<string> Lines = new List<string>();
    public readonly string DataDir;
    public Host Host;

    public Play(string dataDir = null)
    {
        // Each Play without a given folder saves to its own new folder, so tests never share saved
        // data.
        DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "saves", Guid.NewGuid().ToString("N"));
        Launch();
    }

    // a new start of the program on the same saved data
    public Play Launch()
    {
        Host = new Host(DataDir);
        // This is rebound on every launch so that a relaunched host keeps adding to the same
        // Lines.
        EngineLoop.Print = Lines.Add;
        return this;
    }

    public Play Do(string commands)
    {
        // There is one command per line. A trailing newline would pass an empty command to
        // Execute.
        foreach (string line in commands.Split('\n')) Host.Execute(line);
        return this;
    }

    // what was printed since the given count of lines
    public List<string> Since(int start)
    {
        // start must lie between 0 and Lines.Count, or GetRange throws. Since(Lines.Count) gives
        // an empty list.
        return Lines.GetRange(start, Lines.Count - start);
    }

    public string Screen()
    {
        // The count is taken before Show, so only the lines Show prints are returned.
        int start = Lines.Count;
        Host.Show();
        return string.Join("\n", Since(start));
    }

    public bool Printed(string line)
    {
        return Lines.Contains(line);
    }

    // logo, title, terms accepted: home
    public Play ToHome()
    {
        // Tob1StartButton refuses clicks until both toggles are set, so the toggles are clicked
        // first.
        return Do("wait 3\nclick StartButton\nclick TobToggle\nclick NotDataChangeToggle\nclick Tob1StartButton\nwait 0.5");
    }
}

public static class PlayServer
{
    // the title's server check, run as the title would, until its answer has been taken
    public static Play CheckServer(this Play play)
    {
        TitleView title = (TitleView)System.Array.Find(Scene.Views, v => v.name == "TitleView");
        title.StartCoroutine(title.CoCheckServerState());
        // The request the coroutine started is awaited first, so the short wait below lets the
        // title take its answer.
        UnityEngine.Networking.UnityWebRequest.WaitPending(10000);
        return play.Do("wait 0.1");
    }
}

public static class Scan
{
    // the first live component of a type in the running scene, as the engine would find it
    public static T First<T>() where T : UnityEngine.Component
    {
        foreach (UnityEngine.GameObject go in UnityEngine.EngineLoop.AllObjects)
        {
            T found = go ? go.GetComponent<T>() : null;
            // The implicit bool test on go skips destroyed objects, and inactive ones are passed
            // over too.
            if (found != null && go.activeInHierarchy) return found;
        }
        return null;
    }
}
