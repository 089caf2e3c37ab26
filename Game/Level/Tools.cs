/*
 * Finds the shortest vector between two positions on a level plane whose edges wrap, reading the
 * static bounds last written by LevelGeometry.GenerateNewLevelBounds (a zero vector if none were
 * generated yet). CalculateDirectionToTarget weighs the plain difference against the best wrapped
 * vector from CalculateDistanceVectorOverLevelBorder. That method finds the quadrant of position1,
 * shifts position2 by one level width, one level depth or both toward that side, and keeps the
 * shortest result through Shortest.
 */
using System.Linq;
using UnityEngine;

namespace Level
{
    public class Tools
    {
        /// <summary>
        /// Calculate which vector is shorter
        /// </summary>
        private static Vector3 Shortest(Vector3 a, Vector3 b)
        {
            // On equal magnitudes b is returned, so callers passing the running best as b keep it
            // on ties.
            if (a.magnitude < b.magnitude)
            {
                return a;
            }
            else
            {
                return b;
            }
        }

        /// <summary>
        /// give you a dirction from position 1 to position 2 respecting the
        /// edges of the map
        /// </summary>
        /// <param name="position1"> from position </param>
        /// <param name="position2"> to position </param>
        /// <returns> guess what </returns>
        public static Vector3 CalculateDirectionToTarget(Vector3 position1, Vector3 position2)
        {
            // The plain difference points from position2 toward position1, and the wrapped vector
            // is negated at the return, so both branches give a vector in that direction. Example:
            // bounds 100x200, position1 (90,0,10), position2 (5,0,20): the direct vector
            // (85,0,-10) is longer than the wrapped (15,0,10), so (-15,0,-10) is returned.
            Vector3 distanceVector = position1 - position2;
            Vector3 distanceOverLevelBorder = CalculateDistanceVectorOverLevelBorder(position1, position2);
            // When both lengths are equal, the wrapped vector is chosen.
            if (distanceVector.magnitude < distanceOverLevelBorder.magnitude)
            {
                return distanceVector;
            }
            else
            {
                return (distanceOverLevelBorder * (-1));
            }
        }

        /// <summary>
        /// give you a vector from position1 to position2 respecting the edges of
        /// the map
        /// </summary>
        /// <param name="position1"> from position </param>
        /// <param name="position2"> to position </param>
        /// <returns> the requested vector </returns>
        public static Vector3 CalculateDistanceVectorOverLevelBorder(Vector3 position1, Vector3 position2)
        {
            bool xOver = false;
            // yOver tracks the z axis, because the level is a plane in x and z and y is not
            // wrapped.
            bool yOver = false;
            Quadrant sourceQuadrant;
            Vector3 tmpVector = new Vector3(0, 0, 0);
            Vector3 resultVector = new Vector3(0, 0, 0);
            // A static field is read, so every caller uses the bounds of the level generated last.
            Vector3 levelBounds = LevelGeometry._currentLevelBounds;
            // A coordinate exactly at half the bound counts as left or down. Example: bounds
            // 100x200 and position1 (80,0,50) give xOver true and yOver false, so DownRight.
            if (position1.x > (levelBounds.x / 2))
            {
                xOver = true;
            }
            if (position1.z > (levelBounds.z / 2))
            {
                yOver = true;
            }
            if (yOver == true && xOver == true)
            {
                sourceQuadrant = Quadrant.TopRight;
            }
            else
            {
                if (yOver == true)
                {
                    sourceQuadrant = Quadrant.TopLeft;
                }
                else
                {
                    if (xOver == true)
                    {
                        sourceQuadrant = Quadrant.DownRight;
                    }
                    else
                    {
                        sourceQuadrant = Quadrant.DownLeft;
                    }
                }
            }
            // Each case shifts position2 toward the side position1 is nearer to: left subtracts
            // the width, right adds it, top adds the depth, down subtracts it. It then compares
            // the x-only, z-only and combined shifts.
            switch (sourceQuadrant)
            {
                case Quadrant.TopLeft:
                    {
                        /// x Offset
                        resultVector = position2 + new Vector3(-levelBounds.x, 0, 0) - position1;
                        /// y Offset
                        tmpVector = position2 + new Vector3(0, 0, levelBounds.z) - position1;
                        // tmpVector is the first argument, so a tie keeps the earlier candidate.
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        /// x + y Offset
                        tmpVector = position2 + new Vector3(-levelBounds.x, 0, levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        break;
                    }
                case Quadrant.TopRight:
                    {
                        /// x Offset
                        resultVector = position2 + new Vector3(levelBounds.x, 0, 0) - position1;
                        /// y Offset
                        tmpVector = position2 + new Vector3(0, 0, levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        /// x + y Offset
                        tmpVector = position2 + new Vector3(levelBounds.x, 0, levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        break;
                    }
                case Quadrant.DownLeft:
                    {
                        /// x Offset
                        resultVector = position2 + new Vector3(-levelBounds.x, 0, 0) - position1;
                        /// y Offset
                        tmpVector = position2 + new Vector3(0, 0, -levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        /// x + y Offset
                        tmpVector = position2 + new Vector3(-levelBounds.x, 0, -levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        break;
                    }
                case Quadrant.DownRight:
                    {
                        /// x Offset
                        resultVector = position2 + new Vector3(levelBounds.x, 0, 0) - position1;
                        /// y Offset
                        tmpVector = position2 + new Vector3(0, 0, -levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        /// x + y Offset
                        tmpVector = position2 + new Vector3(levelBounds.x, 0, -levelBounds.z) - position1;
                        resultVector = Tools.Shortest(tmpVector, resultVector);
                        break;
                    }
            }
            // If no case runs, the zero vector set at declaration is returned.
            return resultVector;
        }

        /// <summary>
        /// The quadrant selection above only produces the four corner values, and the switch
        /// handles those four.
        /// </summary>
        private enum Quadrant
        {
            TopLeft,
            Top,
            TopRight,
            DownLeft,
            Down,
            DownRight,
        }
    }
}
