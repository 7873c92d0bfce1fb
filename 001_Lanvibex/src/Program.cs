using System;

namespace Lanvibex
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Logger.Initialize();
        }
    }
}
