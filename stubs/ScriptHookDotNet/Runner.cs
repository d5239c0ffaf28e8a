// Runner for the stand-in: plays the hook's and the game's part. It seats the player in a car or a
// helicopter, sets the map waypoint when x y z are given, puts a car with a driver nearby, creates the
// script's Script classes as the hook does, then reads one key press a line from standard input
// ("J", "Ctrl+J", "G"), raises KeyDown, runs one tick and prints where the player's vehicle is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace GTA
{
    internal static class Runner
    {
        private const float OTHER_CAR_STEP = 5;

        private static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 5)
            {
                Console.WriteLine("Usage: ScriptHookDotNet.exe <script.dll> car|helicopter [waypoint x y z]");
                return 2;
            }

            bool helicopter = args[1] == "helicopter";
            Vehicle vehicle = World.Add(new Vehicle(new Model(helicopter ? "MAVERICK" : "ADMIRAL"), new Vector3(0, 0, helicopter ? 60 : 0)));
            Game.LocalPlayer = new Player(vehicle.CreatePedOnSeat(VehicleSeat.Driver, new Model("PLAYER")));
            if (args.Length == 5)
            {
                float[] xyz = args.Skip(2).Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                Game.Waypoint = new Blip(new Vector3(xyz[0], xyz[1], xyz[2]));
            }

            Vehicle otherCar = World.Add(new Vehicle(new Model("TAXI"), new Vector3(10, 10, 0)));
            otherCar.CreatePedOnSeat(VehicleSeat.Driver, new Model("M_M_TAXIDRIVER"));

            List<Script> scripts = CreateScripts(Assembly.LoadFrom(args[0]));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }

                KeyEventArgs key;
                try
                {
                    key = KeyEventArgs.Parse(line);
                }
                catch(ArgumentException)
                {
                    Console.WriteLine("Unknown key: " + line);
                    continue;
                }

                scripts.ForEach(s => s.RaiseKeyDown(key));
                otherCar.Position = new Vector3(otherCar.Position.X + OTHER_CAR_STEP, otherCar.Position.Y, otherCar.Position.Z);
                scripts.ForEach(s => s.RaiseTick());
                Ped player = Game.LocalPlayer.Character;
                Console.WriteLine("player's vehicle at " + (player.isInVehicle() ? player.CurrentVehicle.Position.ToString() : "none"));
            }

            return 0;
        }

        /// <summary>
        /// As the hook does: every Script subclass with a parameterless constructor.
        /// </summary>
        internal static List<Script> CreateScripts(Assembly assembly)
        {
            return assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (Script) Activator.CreateInstance(t))
                .ToList();
        }
    }
}
