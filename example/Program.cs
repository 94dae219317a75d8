// Starts the game at MainMenu and reads the host's commands, one a line, from standard input.
using System;

static class Program
{
    static void Main()
    {
        var host = new Host(Console.Out);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) host.Command(line);
    }
}
