// Starts the game as the Unity player would, then reads typed commands (see README).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataDir = "save";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") dataDir = args[i + 1];
        }
        var host = new Host(dataDir);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            host.Execute(line);
        }
    }
}
