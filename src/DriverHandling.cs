using System;
using System.Linq;
using Autodrive.Strategies;
using GTA;

namespace Autodrive
{
    /// <summary>
    /// Carries out the hotkeys: hands the player's vehicle to a driver and gives it a strategy.
    /// </summary>
    internal class DriverHandling
    {
        /// <summary>
        /// Used both as the speed before any change and as the top of the range whose traffic rule
        /// comes from ObeyTrafficLawsOnLowSpeed.
        /// </summary>
        private const int HORN_DURATION = 1000;
        private const float LOW_SPEED = 30;
        private const float PATROL_SPEED = 60;
        private const float SEARCH_RADIUS = 100;

        /// <summary>
        /// The speed and floor live here, so they carry over from one autodrive run to the next.
        /// </summary>
        private readonly DrivingData _drivingData = new DrivingData {Speed = LOW_SPEED, MinimumAltitude = 50};
        private Ped _chauffeur;
        private IDriveStrategy _strategy;

        internal DriverHandling(KeyHandling keyHandling)
        {
            // Ticks only matter when following a moving target, where each one aims the vehicle
            // again.
            keyHandling.Core.Interval = CommonFunctions.LONG_INTERVAL;
            keyHandling.Core.Tick += OnTick;
        }

        internal bool AutodriveRequested { get; set; }

        /// <summary>
        /// W and S are also the game's own drive keys, so only an active flight listens to them for
        /// the floor, and S leaves the siren alone there.
        /// </summary>
        private bool HelicopterFlies
        {
            get { return _drivingData.DrivingIsActive && _drivingData.Vehicle.Model.isHelicopter; }
        }

        private static Ped Player
        {
            get { return Game.LocalPlayer.Character; }
        }

        internal void ChangeAltitude(int step)
        {
            if (!HelicopterFlies)
            {
                return;
            }

            // Drive runs only in flight, so the new floor reaches the pilot at once.
            _drivingData.MinimumAltitude += (short) step;
            CommonFunctions.DisplayText("Autodrive: minimum altitude " + _drivingData.MinimumAltitude, 2000);
            Drive();
        }

        internal void ChangeSpeed(int step)
        {
            // The speed changes even while autodrive is off and is used by the next start.
            _drivingData.Speed += step;
            CommonFunctions.DisplayText("Autodrive: speed " + _drivingData.Speed, 2000);

            if (_drivingData.DrivingIsActive)
            {
                Drive();
            }
        }

        internal void Honk()
        {
            if (Player.isInVehicle())
            {
                Player.CurrentVehicle.SoundHorn(HORN_DURATION);
            }
        }

        internal void ToggleMovingTargetNavigation()
        {
            if (!ToggleStarts())
            {
                return;
            }

            Vehicle vehicle = Player.CurrentVehicle;
            // This is the nearest vehicle within SEARCH_RADIUS that has a driver, never the
            // player's own.
            Vehicle targetVehicle = CommonFunctions.GetVehiclesSafe(Player.Position, SEARCH_RADIUS)
                .Where(v => v != vehicle && CommonFunctions.PedExists(v.GetPedOnSeat(VehicleSeat.Driver)))
                .OrderBy(v => v.Position.DistanceTo(Player.Position))
                .FirstOrDefault();

            if (targetVehicle == null)
            {
                Refuse("~r~Autodrive: No vehicle to follow nearby!~w~");
                return;
            }

            // The driver ped is followed, not the vehicle.
            _drivingData.MovingTarget = targetVehicle.GetPedOnSeat(VehicleSeat.Driver);
            StartDriving(vehicle, TypeOfTarget.MovingTarget, vehicle.Model.isHelicopter
                ? (IDriveStrategy) new FollowMovingTargetInHelicopterStrategy()
                : new FollowMovingTargetOnGroundStrategy());
        }

        internal void ToggleSiren()
        {
            if (Player.isInVehicle() && !HelicopterFlies)
            {
                Player.CurrentVehicle.SirenActive = !Player.CurrentVehicle.SirenActive;
            }
        }

        internal void ToggleStaticTargetNavigation()
        {
            if (!ToggleStarts())
            {
                return;
            }

            Vehicle vehicle = Player.CurrentVehicle;
            Blip waypoint = Game.GetWaypoint();

            // Without a waypoint a car cruises with no target, while a helicopter is refused.
            if (waypoint == null)
            {
                if (vehicle.Model.isHelicopter)
                {
                    Refuse("~r~Autodrive: Set a waypoint on the map for the helicopter!~w~");
                    return;
                }

                StartDriving(vehicle, TypeOfTarget.None, new CruiseOnGroundStrategy());
                return;
            }

            _drivingData.StaticTarget = waypoint.Position;
            StartDriving(vehicle, TypeOfTarget.StaticTarget, vehicle.Model.isHelicopter
                ? (IDriveStrategy) new FlyHelicopterToStaticWaypointStrategy()
                : new DriveToStaticWaypointStrategy());
        }

        internal void TriggerLanding()
        {
            if (!HelicopterFlies || _drivingData.TargetType != TypeOfTarget.StaticTarget)
            {
                return;
            }

            // This clears the flight task so that no task moves the helicopter while the positions
            // below are set.
            _drivingData.Driver.Task.ClearAll();
            foreach(Vector3 position in new LandingAlgorithm().PositionsDownToLanding(_drivingData.Vehicle.Position, _drivingData.StaticTarget))
            {
                _drivingData.Vehicle.Position = position;
                // Yields one frame per step so that each position is shown.
                Game.WaitInCurrentScript(0);
            }

            // The request is cleared as Refuse does, so it matches the driving that stops next.
            AutodriveRequested = false;
            StopDriving();
        }

        private Ped ChooseDriver(Vehicle vehicle)
        {
            // A passenger asking for autodrive leaves whoever is on the driver's seat at the
            // wheel.
            if (!CommonFunctions.PlayerIsSittingOnDriversSeat(Player, vehicle))
            {
                return vehicle.GetPedOnSeat(VehicleSeat.Driver);
            }

            ConfigurationContainer configuration = ConfigurationProvider.CreateOrGetThis().Configuration;
            if (configuration.AlwaysDriveYourself)
            {
                return Player;
            }

            // The player moves out first so the driver's seat is free for the chauffeur.
            Player.WarpIntoVehicle(vehicle, VehicleSeat.RightFront);
            _chauffeur = configuration.AllowRandomDriverModel
                ? vehicle.CreatePedOnSeat(VehicleSeat.Driver)
                : vehicle.CreatePedOnSeat(VehicleSeat.Driver, new Model(configuration.DriverModel));

            return _chauffeur;
        }

        /// <summary>
        /// Gives the strategy again with the traffic laws that the settings set for the current speed.
        /// </summary>
        private void Drive()
        {
            ConfigurationContainer configuration = ConfigurationProvider.CreateOrGetThis().Configuration;
            // Up to 30 the low-speed setting decides, from above 30 up to 60 the patrol setting
            // decides, and above 60 the laws are never obeyed.
            _drivingData.ObeyTrafficLaws = _drivingData.Speed <= LOW_SPEED
                ? configuration.ObeyTrafficLawsOnLowSpeed
                : _drivingData.Speed <= PATROL_SPEED && configuration.ObeyTrafficLawsOnPatrolSpeed;
            // Going the wrong way is allowed exactly when the laws are not obeyed.
            _drivingData.AllowToDriveRoadsWrongWay = !_drivingData.ObeyTrafficLaws;

            // _strategy is set by StartDriving; the callers reach here only once driving is
            // active.
            _strategy.DriveWith(_drivingData);
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Both follow strategies aim at where the target stands now, so they are given again.
            if (_drivingData.DrivingIsActive && _drivingData.TargetType == TypeOfTarget.MovingTarget)
            {
                Drive();
            }
        }

        private void Refuse(string message)
        {
            CommonFunctions.DisplayText(message, 4000);
            AutodriveRequested = false;
        }

        private void StartDriving(Vehicle vehicle, TypeOfTarget targetType, IDriveStrategy strategy)
        {
            _drivingData.Vehicle = vehicle;
            // The chosen driver may be the player, an existing driver or a new chauffeur.
            _drivingData.Driver = ChooseDriver(vehicle);
            _drivingData.TargetType = targetType;
            _strategy = strategy;

            Drive();
            CommonFunctions.DisplayText("Autodrive: on", 2000);
        }

        private void StopDriving()
        {
            if (CommonFunctions.PedExists(_drivingData.Driver))
            {
                _drivingData.Driver.Task.ClearAll();
            }

            _drivingData.DrivingIsActive = false;

            // The chauffeur is deleted before the warp, so the driver's seat is empty for the
            // player.
            if (CommonFunctions.PedExists(_chauffeur))
            {
                _chauffeur.Delete();
                Player.WarpIntoVehicle(_drivingData.Vehicle, VehicleSeat.Driver);
            }

            // This is reset so that a later stop, with the player driving, deletes no one.
            _chauffeur = null;
            CommonFunctions.DisplayText("Autodrive: off", 2000);
        }

        /// <summary>
        /// A toggle that turned autodrive off stops it; one that turned it on starts when the player
        /// sits in a vehicle.
        /// </summary>
        private bool ToggleStarts()
        {
            // A cleared request means this press turned autodrive off.
            if (!AutodriveRequested)
            {
                StopDriving();
                return false;
            }

            if (Player.isInVehicle())
            {
                return true;
            }

            Refuse("~r~Autodrive: Get into a vehicle first!~w~");
            return false;
        }
    }
}
