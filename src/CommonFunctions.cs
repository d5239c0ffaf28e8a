/*
 * Static helpers shared across the script: constants, the settings folder path, a day-of-week
 * shift, speed halving, guarded world queries and existence checks. The world queries catch a
 * NonExistingObjectException, show an on-screen error and return an empty array instead. The
 * existence checks pair a null test with Game.Exists. DeleteWhenOffScreen builds on those checks
 * to remove a vehicle, and optionally its ped, only when it is off screen and outside a given
 * radius of the player.
 */
using System;
using System.Security.Cryptography;
using GTA;
using GTA.Native;

namespace Autodrive
{
    internal static class CommonFunctions
    {
        internal const int LONG_INTERVAL = 1500;
        /// <summary>
        /// Added to a target's height by the helicopter strategies when the minimum altitude lies
        /// below that height.
        /// </summary>
        internal const short MIN_ALT_FIX = 100;
        internal const int SHORT_INTERVAL = 250;

        private static RNGCryptoServiceProvider rnd;

        /// <summary>
        /// Folder under the user's documents directory that holds the settings file, joined with
        /// backslash separators.
        /// </summary>
        internal static string FileRepositoryPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\GTA IV\\ModSettings";
            }
        }

        /// <summary>
        /// Shifts the day by four and wraps past Saturday: Wednesday (3) gives 7, minus 7 is 0,
        /// Sunday; Monday (1) gives Friday (5).
        /// </summary>
        internal static DayOfWeek CorrectedCurrentDay(DayOfWeek dayOfWeek)
        {
            var currentDay = (int) dayOfWeek;
            currentDay = currentDay + 4;
            if (currentDay > 6)
            {
                currentDay = currentDay - 7;
            }

            return (DayOfWeek) currentDay;
        }

        /// <summary>
        /// Every strategy passes its speed through here, so a configured speed of 40 reaches the
        /// game as 20.
        /// </summary>
        internal static float CorrectedSpeed(float speed)
        {
            return speed/2;
        }

        /// <summary>
        /// Returns true only when it deleted the vehicle; a missing vehicle, one on screen, or one
        /// within perimeter of the player is left alone and gives false.
        /// </summary>
        internal static bool DeleteWhenOffScreen(Vehicle vehicle, Vector3 playerPosition, Ped ped, float perimeter)
        {
            if (!VehicleExists(vehicle))
            {
                return false;
            }

            if (vehicle.isOnScreen || (vehicle.Position.DistanceTo(playerPosition) <= perimeter))
            {
                return false;
            }

            // The ped is removed before its vehicle; a null ped, as the three-argument overload
            // passes, is skipped by PedExists.
            if (PedExists(ped))
            {
                ped.Delete();
            }

            vehicle.isRequiredForMission = false;
            vehicle.Delete();
            return true;
        }

        internal static bool DeleteWhenOffScreen(Vehicle vehicle, Vector3 playerPosition, float perimeter)
        {
            return DeleteWhenOffScreen(vehicle, playerPosition, null, perimeter);
        }

        internal static void DisplayText(string text, int duration)
        {
            Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", "STRING", text, duration, 1);
        }

        /// <summary>
        /// On an engine failure it returns an empty array rather than null, so callers can loop
        /// over the result directly; the two vehicle overloads behave the same way.
        /// </summary>
        internal static Ped[] GetPedsSafe(Vector3 position, float radius)
        {
            Ped[] peds;
            try
            {
                peds = World.GetPeds(position, radius);
            }
            catch(NonExistingObjectException)
            {
                DisplayText("~r~Script engine failure! Please use reloadscripts on the console window or reload the game.~w~", 4000);
                return new Ped[0];
            }

            return peds;
        }

        /// <summary>
        /// The result runs from min to min + max - 1: min 5 and max 10 give 5 to 14. A max of 0
        /// returns 0 before the modulo, which would otherwise divide by zero.
        /// </summary>
        internal static uint GetRandomIntegerNumber(uint min, uint max)
        {
            if (max == 0)
            {
                return 0;
            }

            rnd = new RNGCryptoServiceProvider();
            var slot = new byte[4];
            // Every byte is non-zero, so the raw value is never zero before the modulo.
            rnd.GetNonZeroBytes(slot);
            rnd.Dispose();
            uint randomValue = BitConverter.ToUInt32(slot, 0);

            return randomValue%max + min;
        }

        internal static Vehicle[] GetVehiclesSafe(Vector3 position, float radius)
        {
            Vehicle[] vehicles;
            try
            {
                vehicles = World.GetVehicles(position, radius);
            }
            catch(NonExistingObjectException)
            {
                DisplayText("~r~Script engine failure! Please use reloadscripts on the console window or reload the game.~w~", 4000);
                return new Vehicle[0];
            }

            return vehicles;
        }

        internal static Vehicle[] GetVehiclesSafe(Vector3 position, float radius, Model model)
        {
            Vehicle[] vehicles;
            try
            {
                vehicles = World.GetVehicles(position, radius, model);
            }
            catch(NonExistingObjectException)
            {
                DisplayText("~r~Script engine failure! Please use reloadscripts on the console window or reload the game.~w~", 4000);
                return new Vehicle[0];
            }

            return vehicles;
        }

        /// <summary>
        /// The null test comes first, so Game.Exists is only reached with a real reference.
        /// </summary>
        internal static bool PedExists(Ped ped)
        {
            return (ped != null) && Game.Exists(ped);
        }

        internal static bool PlayerIsSittingOnDriversSeat(Ped player, Vehicle currentVehicle)
        {
            if (!VehicleExists(currentVehicle))
            {
                return false;
            }

            // Compared by reference, so the result is true only when the seat returns the very
            // same Ped object as player.
            Ped playerOnPedSeat = currentVehicle.GetPedOnSeat(VehicleSeat.Driver);

            return ReferenceEquals(player, playerOnPedSeat);
        }

        internal static bool VehicleExists(Vehicle vehicle)
        {
            return (vehicle != null) && Game.Exists(vehicle);
        }
    }
}
