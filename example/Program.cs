using System;

// The host: starts the scene with the options given, then runs one command a line from standard input.
var host = new Host(args);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
    {
        Console.WriteLine("> " + line.Trim());
    }
    host.Run(line);
}
