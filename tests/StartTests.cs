/*
 * Checks how the script starts with shipped, missing or wrong-version settings, and checks the
 * XmlIo round trip. A failed start is expected to print a message and leave every key without
 * effect.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace Autodrive.Tests
{
    public class StartTests : ScriptTest
    {
        [Fact]
        public void ShippedSettings_StaticTargetKeySendsCarToWaypointWithChauffeur()
        {
            Vehicle car = Seat("ADMIRAL");
            Game.Waypoint = new Blip(new Vector3(100, 200, 0));

            Press("J");

            // The shipped settings put a chauffeur of model M_M_TAXIDRIVER at the wheel and move
            // the player to the front passenger seat.
            Assert.Equal("M_M_TAXIDRIVER", DriverOf(car).Model.Name);
            Assert.Same(Player, car.GetPedOnSeat(VehicleSeat.RightFront));
            Assert.Equal("drive to (100, 200, 0) at 15, obey traffic laws True, wrong way False", DriverOf(car).Task.Current);
        }

        [Fact]
        public void MissingSettings_ShowsRedTextAndKeysDoNothing()
        {
            // Deleted before the first Press, so the script is created with no file present.
            File.Delete(SettingsPath);
            Vehicle car = Seat("ADMIRAL");

            Press("J", "G");

            Assert.True(Shown("~r~Autodrive: Configuration file not found!"));
            Assert.Same(Player, DriverOf(car));
            // G would sound the horn once, so a count of zero shows that the key was ignored.
            Assert.Equal(0, car.HornsSounded);
        }

        [Fact]
        public void WrongVersion_ShowsRedTextAndKeysDoNothing()
        {
            // Version 2 is expected to be refused at start.
            ChangeSettings(c => c.Version = 2);
            Vehicle car = Seat("ADMIRAL");

            Press("G");

            Assert.True(Shown("~r~Autodrive: Wrong configuration file version found!"));
            Assert.Equal(0, car.HornsSounded);
        }

        [Fact]
        public void XmlIo_RoundTripsAndTakesMissingFolderForMissingFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "AutodriveRoundTrip.xml");
            var keys = new List<KeyContainer> {new KeyContainer {Name = "SpeedUp", Key = Keys.Add, Ctrl = true}};

            new XmlIo(path).Save(new ConfigurationContainer {DriverModel = "M_Y_COP", Keys = keys, Version = 3});
            var loaded = new XmlIo(path).Load<ConfigurationContainer>();

            Assert.Equal("M_Y_COP", loaded.DriverModel);
            Assert.Equal(3, loaded.Version);
            Assert.Equal(Keys.Add, loaded.Keys.Single().Key);
            Assert.True(loaded.Keys.Single().Ctrl);
            // A folder that does not exist still gives FileNotFoundException, because File.Exists
            // is false before any open is tried.
            Assert.Throws<FileNotFoundException>(() => new XmlIo(Path.Combine(path + ".none", "x.xml")).Load<ConfigurationContainer>());
        }
    }
}
