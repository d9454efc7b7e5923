// Starts the game in the console host and runs the typed commands of standard input.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try { if (!Host.Execute(line)) break; }
                catch (Exception e) { Console.WriteLine("command failed: " + e.Message); }
            }
        }
    }
}
