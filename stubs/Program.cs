// Stand-in for Drasatro Passlock, the program that TorveRex updates: its maker's build cannot be had
// here. TorveRex bundles this build's .exe, .pdb and .exe.config and writes them as pass.*.
using System;
using System.Reflection;

namespace DrasatroPasslock
{
    internal static class Program
    {
        static void Main()
        {
            Console.WriteLine("Drasatro Passlock stand-in started from " + Assembly.GetExecutingAssembly().Location);
        }
    }
}
