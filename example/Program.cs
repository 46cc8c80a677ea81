using System;
using System.Collections.Generic;

// The host: starts the scene with the options given, then runs one command a line from standard input.
var host = new Host(args);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
    {
        Console.WriteLine("> " + line.Trim());
    }
    try
    {
        host.Run(line);
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is KeyNotFoundException || e is NullReferenceException)
    {
        Console.WriteLine("bad command: " + e.Message);
    }
}
