/*
 * Exercises the Autodrive script through key presses and checks the task each driver ends up with,
 * the lines printed and who sits where. Each test seats the player, presses keys as the hook would
 * deliver them, and compares the task text that PedTasks or the helicopter mission call records.
 * With the shipped settings, J is expected to start a waypoint or cruise drive and Ctrl+J to
 * follow the nearest vehicle's driver. Other keys change speed and flight floor, sound the horn,
 * toggle the siren and land.
 */
using System.Linq;
using GTA;
using Xunit;

namespace Autodrive.Tests
{
    public class DriverHandlingTests : ScriptTest
    {
        [Fact]
        public void StaticTarget_CarWithoutWaypointCruises()
        {
            Vehicle car = Seat("ADMIRAL");

            Press("J");

            // Without a waypoint a car gets a cruise task instead of a drive-to task, at speed 15.
            Assert.Equal($"cruise in {car} at 15, obey traffic laws True", DriverOf(car).Task.Current);
        }

        [Fact]
        public void StaticTarget_HelicopterFliesWithFloorAboveHighWaypoint()
        {
            Vehicle helicopter = Seat("MAVERICK", new Vector3(0, 0, 60));
            Game.Waypoint = new Blip(new Vector3(0, 40, 100));

            Press("J");

            // The waypoint is at height 100 and floor 200 is expected. The text comes from the
            // TASK_HELI_MISSION handling in Function.Call, built from that call's arguments.
            Assert.Equal($"fly {helicopter} to (0, 40, 100) at 15, floor 200", DriverOf(helicopter).Task.Current);
        }

        [Fact]
        public void StaticTarget_SecondPressStopsAndRemovesChauffeur()
        {
            Vehicle car = Seat("ADMIRAL");
            Press("J");
            Ped chauffeur = DriverOf(car);

            Press("J");

            // The second press deletes the chauffeur, and Ped.Delete frees his seat; the player is
            // expected back on the driver's seat.
            Assert.False(Game.Exists(chauffeur));
            Assert.Same(Player, DriverOf(car));
            Assert.True(Shown("Autodrive: off"));
        }

        [Fact]
        public void MovingTarget_CarFollowsDriverOfNearestVehicle()
        {
            Vehicle car = Seat("ADMIRAL");
            AddCarWithDriver(new Vector3(50, 0, 0));
            Vehicle nearest = AddCarWithDriver(new Vector3(10, 0, 0));

            Press("Ctrl+J");

            // The car at distance 10 wins over the one at 50, and the task names that car's driver
            // rather than a fixed point.
            Assert.Equal($"drive to {DriverOf(nearest)} at 15, obey traffic laws True, wrong way False", DriverOf(car).Task.Current);
        }

        [Fact]
        public void MovingTarget_HelicopterIsAimedAgainOnEachTick()
        {
            Vehicle helicopter = Seat("MAVERICK", new Vector3(0, 0, 60));
            Vehicle target = AddCarWithDriver(new Vector3(10, 0, 0));
            Press("Ctrl+J");

            // The target moves only after the press, so seeing (30, 0, 0) in the task shows that
            // the tick aimed the helicopter again.
            target.Position = new Vector3(30, 0, 0);
            Tick();

            Assert.Equal($"fly {helicopter} to (30, 0, 0) at 15, floor 50", DriverOf(helicopter).Task.Current);
        }

        [Fact]
        public void Speed_IsGivenAgainWithTrafficLawsOfItsRange()
        {
            ChangeSettings(c =>
            {
                c.ObeyTrafficLawsOnLowSpeed = false;
                c.ObeyTrafficLawsOnPatrolSpeed = true;
            });
            Vehicle car = Seat("ADMIRAL");
            Press("J");
            Assert.Equal($"cruise in {car} at 15, obey traffic laws False", DriverOf(car).Task.Current);

            // One PageUp shows speed 31 while the task gets 15.5, and the expected flag true
            // matches ObeyTrafficLawsOnPatrolSpeed. 30 more presses add 0.5 each (15.5 + 15 =
            // 30.5), and there the flag is expected to be false again.
            Press("PageUp");
            Assert.True(Shown("Autodrive: speed 31"));
            Assert.Equal($"cruise in {car} at 15.5, obey traffic laws True", DriverOf(car).Task.Current);

            Press(Enumerable.Repeat("PageUp", 30).ToArray());
            Assert.Equal($"cruise in {car} at 30.5, obey traffic laws False", DriverOf(car).Task.Current);
        }

        [Fact]
        public void Altitude_WAndSMoveTheFloorOnlyInHelicopterFlight()
        {
            Seat("ADMIRAL");
            // In a car, W must print no minimum-altitude line; the second J ends that drive before
            // the helicopter is boarded.
            Press("J", "W", "J");
            Assert.False(Shown("minimum altitude"));

            Vehicle helicopter = Seat("MAVERICK", new Vector3(0, 0, 60));
            Game.Waypoint = new Blip(new Vector3(0, 40, 0));
            // Seat moves the player out of the car into the helicopter. In flight S lowers the
            // floor instead of toggling the siren, so the siren stays off; after W, W, S the
            // expected floor is 70.
            Press("J", "W", "W", "S");

            Assert.Equal($"fly {helicopter} to (0, 40, 0) at 15, floor 70", DriverOf(helicopter).Task.Current);
            Assert.False(helicopter.SirenActive);
        }

        [Fact]
        public void Honk_SoundsHornOfPlayersVehicle()
        {
            Vehicle car = Seat("ADMIRAL");

            Press("G");

            Assert.Equal(1, car.HornsSounded);
        }

        [Fact]
        public void Siren_TurnsOnAndOff()
        {
            Vehicle car = Seat("POLICE");

            // With no drive running, S toggles the siren of a POLICE car.
            Press("S");
            Assert.True(car.SirenActive);

            Press("S");
            Assert.False(car.SirenActive);
        }

        [Fact]
        public void Landing_BringsHelicopterDownToWaypointAndEndsAutodrive()
        {
            Vehicle helicopter = Seat("MAVERICK", new Vector3(0, 40, 160));
            Game.Waypoint = new Blip(new Vector3(30, 40, 60));

            // L is expected to end the flight, with the helicopter at the waypoint and the player
            // back at the wheel. The following J starts a fresh flight from there, expecting floor
            // 160 for a waypoint at height 60.
            Press("J", "L");

            Assert.Equal("(30, 40, 60)", helicopter.Position.ToString());
            Assert.Same(Player, DriverOf(helicopter));

            Press("J");
            Assert.Equal($"fly {helicopter} to (30, 40, 60) at 15, floor 160", DriverOf(helicopter).Task.Current);
        }

        [Fact]
        public void Driver_IsTakenFromSettingsOrFromTheDriversSeat()
        {
            ChangeSettings(c => c.AlwaysDriveYourself = true);
            Vehicle car = Seat("ADMIRAL");
            // With AlwaysDriveYourself the player receives the task himself, and the second J
            // clears it to null.
            Press("J");
            Assert.Equal($"cruise in {car} at 15, obey traffic laws True", Player.Task.Current);
            Press("J");
            Assert.Null(Player.Task.Current);

            ChangeSettings(c =>
            {
                c.AlwaysDriveYourself = false;
                c.AllowRandomDriverModel = true;
            });
            // Settings saved mid-test are expected to apply to the next press. With a random
            // driver model, the chauffeur differs from the M_M_TAXIDRIVER that the shipped
            // settings give.
            Press("J");
            Assert.NotSame(Player, DriverOf(car));
            Assert.NotEqual("M_M_TAXIDRIVER", DriverOf(car).Model.Name);
            Press("J");

            Vehicle taxi = AddCarWithDriver(new Vector3(200, 0, 0));
            // The player sits on the front passenger seat of a taxi that has a driver, so that
            // driver keeps the wheel and gets the task.
            Player.WarpIntoVehicle(taxi, VehicleSeat.RightFront);
            Press("J");
            Assert.Equal($"cruise in {taxi} at 15, obey traffic laws True", DriverOf(taxi).Task.Current);
            Assert.Equal("M_M_TAXIDRIVER", DriverOf(taxi).Model.Name);
        }

        [Fact]
        public void Refusals_ShowMessageAndStartNothing()
        {
            Press("J");
            Assert.True(Shown("Get into a vehicle first!"));

            Seat("ADMIRAL");
            // No other vehicle exists, so there is nobody to follow.
            Press("Ctrl+J");
            Assert.True(Shown("No vehicle to follow nearby!"));

            Vehicle helicopter = Seat("MAVERICK");
            Press("J");
            Assert.True(Shown("Set a waypoint on the map for the helicopter!"));

            // None of the three refusals started a drive, so no off message appears, the player
            // has no task and he keeps the helicopter's wheel.
            Assert.False(Shown("Autodrive: off"));
            Assert.Null(Player.Task.Current);
            Assert.Same(Player, DriverOf(helicopter));
        }

        [Fact]
        public void KeyMissingFromSettings_ShowsErrorAndDoesNothing()
        {
            ChangeSettings(c => c.Keys.RemoveAll(k => k.Name == "ToggleStaticTargetNavigation"));
            Vehicle car = Seat("ADMIRAL");

            Press("J");

            // Without the binding for J, the press prints this error instead of starting a drive.
            Assert.True(Shown("Error: Key configuration not found!"));
            Assert.Same(Player, DriverOf(car));
            Assert.Null(Player.Task.Current);
        }
    }
}
