using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part for the game: `dotnet run --project example [0|1] [--company NAME]` loads the
    /// menu (0) or the game (1, the default) and runs the commands read from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int scene = 1;
            string company = "LANRIDOR";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--company" && i + 1 < args.Length) company = args[++i];
                else if (args[i] == "0" || args[i] == "1") scene = int.Parse(args[i]);
                else
                {
                    Console.Error.WriteLine("usage: dotnet run --project example [0|1] [--company NAME]");
                    return 1;
                }
            }
            // A build's player settings.
            Application.companyName = company;
            Application.productName = "AnimalLife";
            Application.bundleIdentifier = "com." + company.Replace(" ", "").ToLowerInvariant() + ".animallife";
            // A fixed seed, so that runs repeat.
            UnityEngine.Random.InitState(20240);
            Commands.Execute("load " + scene);
            string line;
            while ((line = Console.In.ReadLine()) != null) Commands.Execute(line);
            return 0;
        }
    }
}
