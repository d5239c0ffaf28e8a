/*
 * Clears the driver's tasks and starts the native helicopter mission toward the static target at
 * half speed. Before that it raises the minimum altitude when it lies below the target height.
 * Example: target Z 150 and minimum 80 give 250, while a minimum of 160 stays.
 */
using GTA.Native;

namespace Autodrive.Strategies
{
    internal class FlyHelicopterToStaticWaypointStrategy : IDriveStrategy
    {
        public void DriveWith(DrivingData drivingData)
        {
            if (drivingData.MinimumAltitude < drivingData.StaticTarget.Z)
            {
                drivingData.MinimumAltitude = (short) (drivingData.StaticTarget.Z + CommonFunctions.MIN_ALT_FIX);
            }

            drivingData.DrivingIsActive = true;
            drivingData.Driver.Task.ClearAll();
            Function.Call("TASK_HELI_MISSION", drivingData.Driver, drivingData.Vehicle, 0, 0,
                drivingData.StaticTarget.X,
                drivingData.StaticTarget.Y,
                drivingData.StaticTarget.Z, 4,
                CommonFunctions.CorrectedSpeed(drivingData.Speed), 10, -1, -1, (int) drivingData.MinimumAltitude);
        }
    }
}
