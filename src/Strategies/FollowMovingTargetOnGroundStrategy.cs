/*
 * Sends the driver after the moving target ped at half the configured speed, keeping its task and
 * using the traffic-law and wrong-way flags, and marks driving active.
 */
using GTA;

namespace Autodrive.Strategies
{
    internal class FollowMovingTargetOnGroundStrategy : IDriveStrategy
    {
        public void DriveWith(DrivingData drivingData)
        {
            drivingData.Driver.Task.AlwaysKeepTask = true;
            drivingData.DrivingIsActive = true;
            drivingData.Driver.Task.DriveTo(drivingData.MovingTarget, CommonFunctions.CorrectedSpeed(drivingData.Speed), drivingData.ObeyTrafficLaws, drivingData.AllowToDriveRoadsWrongWay);
        }
    }
}
