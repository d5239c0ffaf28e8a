/*
 * Base for the script tests. Before each test it resets the game's static world, printed lines,
 * waypoint and player, drops the configuration provider's instance, and copies the shipped
 * settings over the repository file. Tests then act through Seat, Press and Tick and inspect
 * results through DriverOf and Shown. Because all of this state is static, the tests run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GTA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Autodrive.Tests
{
    /// <summary>
    /// Each test gets an empty game world, the player on foot and the shipped settings file in place.
    /// The script is created as the hook creates it, at the first key press.
    /// </summary>
    public abstract class ScriptTest
    {
        protected static readonly string SettingsPath = CommonFunctions.FileRepositoryPath + "\\AutodriveConfig.xml";

        private List<Script> _scripts;

        protected ScriptTest()
        {
            World.Objects.Clear();
            Game.Lines.Clear();
            Game.Waypoint = null;
            Game.LocalPlayer = new Player(World.Add(new Ped(new Model("PLAYER"), new Vector3())));
            // The provider keeps one instance for the process; each test starts from none.
            typeof(ConfigurationProvider).GetField("myself", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Directory.CreateDirectory(CommonFunctions.FileRepositoryPath);
            // Overwrites any file left by an earlier test, such as one changed by ChangeSettings
            // or deleted by StartTests.
            File.Copy("AutodriveConfig.xml", SettingsPath, true);
        }

        protected static Ped Player
        {
            get { return Game.LocalPlayer.Character; }
        }

        protected static Vehicle AddCarWithDriver(Vector3 position)
        {
            Vehicle car = World.Add(new Vehicle(new Model("TAXI"), position));
            car.CreatePedOnSeat(VehicleSeat.Driver, new Model("M_M_TAXIDRIVER"));
            return car;
        }

        /// <summary>
        /// Round-trips the settings through XmlIo, so each change lands in the very file the script
        /// reads.
        /// </summary>
        protected static void ChangeSettings(Action<ConfigurationContainer> change)
        {
            var xmlIo = new XmlIo(SettingsPath);
            var configuration = xmlIo.Load<ConfigurationContainer>();
            change(configuration);
            xmlIo.Save(configuration);
        }

        protected static Ped DriverOf(Vehicle vehicle)
        {
            return vehicle.GetPedOnSeat(VehicleSeat.Driver);
        }

        /// <summary>
        /// WarpIntoVehicle first takes the player out of any vehicle he is in, so calling Seat
        /// again switches vehicles.
        /// </summary>
        protected static Vehicle Seat(string model, Vector3 position = new Vector3())
        {
            Vehicle vehicle = World.Add(new Vehicle(new Model(model), position));
            Player.WarpIntoVehicle(vehicle, VehicleSeat.Driver);
            return vehicle;
        }

        protected static bool Shown(string text)
        {
            // Matches a substring in any line printed since the test began, not only the last
            // line.
            return Game.Lines.Any(l => l.Contains(text));
        }

        protected void Press(params string[] keys)
        {
            // Scripts are created at the first press, so settings changed or deleted before it are
            // what the script starts with.
            _scripts = _scripts ?? Runner.CreateScripts(typeof(Core).Assembly);
            foreach(string key in keys)
            {
                _scripts.ForEach(s => s.RaiseKeyDown(KeyEventArgs.Parse(key)));
            }
        }

        protected void Tick()
        {
            // Needs an earlier Press, because until then the script list is null.
            _scripts.ForEach(s => s.RaiseTick());
        }
    }
}
