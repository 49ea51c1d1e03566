// The start: builds the scene named on the command line and plays the commands read from
// standard input, one a line.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || !Host.Scenes.ContainsKey(args[0]))
        {
            Console.WriteLine("usage: Example battle|academy|tools");
            return 2;
        }
        var host = new Host(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null) host.Run(line);
        return 0;
    }
}
