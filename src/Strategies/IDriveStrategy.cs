/*
 * Declares one operation: drive using the given DrivingData.
 */
namespace Autodrive.Strategies
{
    internal interface IDriveStrategy
    {
        void DriveWith(DrivingData drivingData);
    }
}
