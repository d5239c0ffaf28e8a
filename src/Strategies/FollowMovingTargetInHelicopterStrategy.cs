/*
 * Starts the native helicopter mission toward the moving target's position at half speed. Before
 * that it raises the minimum altitude to the target's height plus 100 when it is lower. Unlike the
 * static version it leaves existing tasks in place. The coordinates passed are those at the moment
 * of the call.
 */
using GTA.Native;

namespace Autodrive.Strategies
{
    internal class FollowMovingTargetInHelicopterStrategy : IDriveStrategy
    {
        public void DriveWith(DrivingData drivingData)
        {
            if (drivingData.MinimumAltitude < drivingData.MovingTarget.Position.Z)
            {
                drivingData.MinimumAltitude = (short) (drivingData.MovingTarget.Position.Z + CommonFunctions.MIN_ALT_FIX);
            }

            drivingData.DrivingIsActive = true;
            Function.Call("TASK_HELI_MISSION", drivingData.Driver, drivingData.Vehicle, 0, 0,
                drivingData.MovingTarget.Position.X,
                drivingData.MovingTarget.Position.Y,
                drivingData.MovingTarget.Position.Z, 4,
                CommonFunctions.CorrectedSpeed(drivingData.Speed), 10, -1, -1, (int) drivingData.MinimumAltitude);
        }
    }
}
