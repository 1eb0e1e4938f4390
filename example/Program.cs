// The example host's entry point (not Unity): starts the game at the menu and reads one command a line from standard input (see README.md).
using System;
using StandIn;

Host.Start();
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
    Console.Write(Host.Run(line));
}
if (!Engine.Quitting)
{
    UnityEngine.Application.Quit();
}
