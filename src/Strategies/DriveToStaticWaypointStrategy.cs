/*
 * Sends the driver to the static target at half the configured speed, using the traffic-law and
 * wrong-way flags from the driving data, and marks driving active.
 */
using GTA;

namespace Autodrive.Strategies
{
    internal class DriveToStaticWaypointStrategy : IDriveStrategy
    {
        public void DriveWith(DrivingData drivingData)
        {
            drivingData.Driver.Task.AlwaysKeepTask = true;
            drivingData.DrivingIsActive = true;
            drivingData.Driver.Task.DriveTo(drivingData.StaticTarget, CommonFunctions.CorrectedSpeed(drivingData.Speed), drivingData.ObeyTrafficLaws, drivingData.AllowToDriveRoadsWrongWay);
        }
    }
}
