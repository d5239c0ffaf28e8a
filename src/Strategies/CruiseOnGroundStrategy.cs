/*
 * Sets the driver cruising in its vehicle at half the configured speed, keeping its task and
 * honouring the traffic-law flag, and marks driving active.
 */
using GTA;

namespace Autodrive.Strategies
{
    internal class CruiseOnGroundStrategy : IDriveStrategy
    {
        public void DriveWith(DrivingData drivingData)
        {
            drivingData.Driver.Task.AlwaysKeepTask = true;
            drivingData.DrivingIsActive = true;
            drivingData.Driver.Task.CruiseWithVehicle(drivingData.Vehicle, CommonFunctions.CorrectedSpeed(drivingData.Speed), drivingData.ObeyTrafficLaws);
        }
    }
}
