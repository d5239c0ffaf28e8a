/*
 * Splits the straight line from an approach point to a landing point into evenly spaced positions.
 * The count comes from the largest axis difference divided by 0.1. Each axis is stepped by its own
 * difference over that count, in its own direction, so all axes arrive together. The list leaves
 * out the start, and its last entry lands on the landing point apart from float rounding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;

namespace Autodrive
{
    internal class LandingAlgorithm
    {
        /// <summary>
        /// The dominant axis moves about this far per position; the other axes move less.
        /// </summary>
        private const float INTERVAL_DISTANCE = 0.1f;

        internal List<Vector3> PositionsDownToLanding(Vector3 initialApproachPosition, Vector3 landingPosition)
        {
            // Example: approach (0, 0, 10) and landing (0, 1, 0) give a greatest distance of 10
            // and 100 intervals.
            int intervalAmount = CalculateAmountOfIntervals(CalculateGreatestDistance(initialApproachPosition, landingPosition));

            // Steps are absolute values and the direction is applied in the loops below; in the
            // example X steps 0, Y 0.01 and Z 0.1.
            float x = Math.Abs(initialApproachPosition.X - landingPosition.X)/intervalAmount;
            float y = Math.Abs(initialApproachPosition.Y - landingPosition.Y)/intervalAmount;
            float z = Math.Abs(initialApproachPosition.Z - landingPosition.Z)/intervalAmount;

            // If every axis differs by less than 0.1 the count is 0, these arrays are empty and
            // the method returns an empty list.
            var listOfX = new float[intervalAmount];
            var listOfY = new float[intervalAmount];
            var listOfZ = new float[intervalAmount];


            var current = initialApproachPosition.X;
            // Each entry is one step beyond the previous one, so the first is already one step
            // past the start; in the example Z runs 9.9, 9.8 and on down to 0.
            if (initialApproachPosition.X > landingPosition.X)
            {
                for(int i = 0; i < intervalAmount; i++)
                {
                    listOfX[i] = current = current - x;
                }
            }
            // An axis with no difference takes steps of zero and stays at the start value.
            else
            {
                for(int i = 0; i < intervalAmount; i++)
                {
                    listOfX[i] = current = current + x;
                }
            }

            current = initialApproachPosition.Y;
            if (initialApproachPosition.Y > landingPosition.Y)
            {
                for(int i = 0; i < intervalAmount; i++)
                {
                    listOfY[i] = current = current - y;
                }
            }
            else
            {
                for(int i = 0; i < intervalAmount; i++)
                {
                    listOfY[i] = current = current + y;
                }
            }

            current = initialApproachPosition.Z;
            if (initialApproachPosition.Z > landingPosition.Z)
            {
                for(int i = 0; i < intervalAmount; i++)
                {
                    listOfZ[i] = current = current - z;
                }
            }
            else
            {
                for(int i = 0; i < intervalAmount; i++)
                {
                    listOfZ[i] = current = current + z;
                }
            }

            // Entries at the same index are combined, so position i is one step of every axis
            // beyond position i - 1.
            var positions = new List<Vector3>();
            for(int i = 0; i < intervalAmount; i++)
            {
                positions.Add(new Vector3(listOfX[i], listOfY[i], listOfZ[i]));
            }

            return positions;
        }

        /// <summary>
        /// Truncates toward zero: a distance of 10.05 gives 100 intervals, making the step along
        /// that axis 0.1005.
        /// </summary>
        private static int CalculateAmountOfIntervals(float greatestDistance)
        {
            return (int)(greatestDistance/INTERVAL_DISTANCE);
        }

        /// <summary>
        /// The largest absolute axis difference, not the straight-line distance: a difference of
        /// (3, 4, 0) gives 4, not 5.
        /// </summary>
        private static float CalculateGreatestDistance(Vector3 currentPosition, Vector3 landingPosition)
        {
            float x = Math.Abs(currentPosition.X - landingPosition.X);
            float y = Math.Abs(currentPosition.Y - landingPosition.Y);
            float z = Math.Abs(currentPosition.Z - landingPosition.Z);

            var values = new List<float> { x, y, z };
            return values.Max();
        }

    }
}
