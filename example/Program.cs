// The example's command loop: loads a scene, then drives it by commands read from standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // With the invariant culture, float.Parse in wait and drag reads "0.5" the same on every
        // system locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = null;
        // "--save DIR" sets the save folder. Any other argument becomes the scene, with the last
        // one winning, and a trailing "--save" with nothing after it is taken as the scene name.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length) Application.persistentDataPath = args[++i];
            else scene = args[i];
        }
        if (scene == null)
        {
            Console.WriteLine("usage: dotnet run --project example -- SCENE [--save DIR]");
            return 1;
        }
        Scenes.RegisterAll();
        Host.LoadScene(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            int sp = line.IndexOf(' ');
            // For "drag scroller 120", cmd is "drag", rest is "scroller 120", head is "scroller"
            // and tail is "120". With no space in rest, head is all of rest and tail is empty,
            // which float.Parse rejects.
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            int last = rest.LastIndexOf(' ');
            string head = last < 0 ? rest : rest.Substring(0, last), tail = last < 0 ? "" : rest.Substring(last + 1);
            try
            {
                switch (cmd)
                {
                    case "click":
                        if (!Host.Click(rest)) Console.WriteLine("cannot click " + rest);
                        // Click, drag and touch advance the host one step after acting; the other
                        // commands do not.
                        Host.Step();
                        break;
                    case "wait": Host.Wait(float.Parse(rest)); break;
                    case "show": Console.WriteLine(Host.Show(rest.Length == 0 ? null : rest)); break;
                    case "inspect": Console.WriteLine(Host.Inspect(rest)); break;
                    case "back": Host.Back(); break;
                    case "drag":
                        if (!Host.Drag(head, float.Parse(tail))) Console.WriteLine("cannot drag " + head);
                        Host.Step();
                        break;
                    case "touch":
                        if (!Host.Touch(head, tail)) Console.WriteLine("cannot touch " + head);
                        Host.Step();
                        break;
                    case "load": Host.LoadScene(rest); break;
                    default: Console.WriteLine("unknown command; use click/wait/show/inspect/back/drag/touch/load"); break;
                }
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        Host.Quit();
        return 0;
    }
}
