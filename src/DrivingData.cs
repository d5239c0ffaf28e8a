/*
 * Mutable state handed to each drive strategy: driver, vehicle, target, speed and flags.
 * Strategies set DrivingIsActive, and the helicopter strategies may raise MinimumAltitude in
 * place.
 */
using GTA;

namespace Autodrive
{
    internal class DrivingData
    {
        internal bool AllowToDriveRoadsWrongWay { get; set; }

        internal Ped Driver { get; set; }

        internal bool DrivingIsActive { get; set; }

        internal string Message { get; set; }

        internal short MinimumAltitude { get; set; }

        internal Ped MovingTarget { get; set; }

        internal bool ObeyTrafficLaws { get; set; }

        internal float Speed { get; set; }

        internal Vector3 StaticTarget { get; set; }

        internal TypeOfTarget TargetType { get; set; }

        internal Vehicle Vehicle { get; set; }
    }
}
