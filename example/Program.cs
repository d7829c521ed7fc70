using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part: builds the scenes and prefabs, runs the frames and takes the user's commands,
/// one a line, from standard input or from the file named as the argument.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Game.Start();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (!Commands.Run(line))
            {
                break;
            }
        }
        return 0;
    }
}
