using System;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace OctogenarianVIP
{
    // Helper class.
    class Helper
    {
        /// <summary>
        /// Calculates the distance between two Vector2s.
        /// </summary>
        public static double distance(Vector2 p1, Vector2 p2)
        {
            // Distances are taken in double so the squares of large coordinates keep their
            // precision.
            double deltaX = p2.X - p1.X;
            double deltaY = p2.Y - p1.Y;
            return Math.Sqrt(Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2));
        }
        /// <summary>
        /// Returns min when number is below it, max when above; min is assumed not greater than
        /// max.
        /// </summary>
        public static int clamp(int number, int min, int max)
        {
            if (number < min)
            {
                return min;
            }
            else if (number > max)
            {
                return max;
            }
            else
            {
                return number;
            }
        }

        // Basic collision detection helper which returns true if one collideable
        // intersects the other.
        public static bool collides(Collideable c1, Collideable c2)
        {
            return c1.Bounds.Intersects(c2.Bounds);
        }

        /// <summary>
        /// Finds collisions between two lists of collideables.
        /// </summary>
        /// <param name="list1">List of collideables one.</param>
        /// <param name="list2">List of collideables two.</param>
        /// <returns>A dictionary of all collisions, where the key is the collider (from the
        /// first list) and the value is the collided collideable (from the second list).</returns>
        public static Dictionary<Collideable, Collideable> findCollisions(List<Collideable> list1,
            List<Collideable> list2)
        {
            // Each collider from the first list appears once as a key, with the last item it hits in
            // the second list.
            Dictionary<Collideable, Collideable> colliders = new Dictionary<Collideable, Collideable>();
            for(int i = 0; i < list1.Count; i++)
            {
                for(int j = 0; j < list2.Count; j++)
                {
                    // ElementAt on a List indexes directly; this is a plain all-pairs check
                    // costing Count1 times Count2 tests.
                    if (collides(list1.ElementAt(i), list2.ElementAt(j)))
                    {
                        colliders[list1.ElementAt(i)] = list2.ElementAt(j);
                    }
                }
            }
            return colliders;
        }

        /// <summary>
        /// Gets the depth of intersection between two rectangles.
        /// </summary>
        /// <param name="rectA">First rectangle.</param>
        /// <param name="rectB">Second rectangle.</param>
        /// <returns>Vector of the depth of intersection.</returns>
        public static Vector2 GetRectIntersectDepth(Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Centers
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Current and minimum distance between centers.
            float currDistanceX = centerA.X - centerB.X;
            float currDistanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // Touching or separated rectangles give zero, so a zero result means no overlap.
            if (Math.Abs(currDistanceX) >= minDistanceX ||
                        Math.Abs(currDistanceY) >= minDistanceY)
            {
                return Vector2.Zero;
            }

            float depthX, depthY;

            // The sign of the depth gives the direction to push A out of B; e.g. widths 10 and 10
            // with centres 6 apart give depthX = 10 - 6 = 4.
            if (currDistanceX > 0)
                depthX = minDistanceX - currDistanceX;
            else
                depthX = -minDistanceX - currDistanceX;

            if (currDistanceY > 0)
                depthY = minDistanceY - currDistanceY;
            else
                depthY = -minDistanceY - currDistanceY;

            return new Vector2(depthX, depthY);
        }

        /// <summary>
        /// Gets the bottom center position of the rectangle.
        /// </summary>
        public static Vector2 GetRectBottomCenter(Rectangle rect)
        {
            // Width is divided as float so odd widths keep the half pixel, e.g. X 0 and width 5
            // give 2.5.
            return new Vector2(rect.X + rect.Width / 2f,
            rect.Bottom);
        }

        /// <summary>
        /// Finds the distance between two rectangles. This is modified from the Pythagorean 
        /// therom by getting the direct X and Y distance between the two rectangles.
        /// </summary>
        /// <param name="r1">First rectangle.</param>
        /// <param name="r2">Second rectangle.</param>
        public static double findRectDistance(Rectangle r1, Rectangle r2)
        {
            // Each axis picks a pair of edges; separated rectangles use the facing edges,
            // overlapping ones use the nearer pair of like edges.
            int p1x, p1y, p2x, p2y;

            // Compare left of r2 to right of r1.
            if (r1.Right < r2.Left)
            {
                p1x = r2.Left;
                p2x = r1.Right;
            }
            // Compare left of r1 to right of r2.
            else if (r1.Left > r2.Right)
            {
                p1x = r2.Right;
                p2x = r1.Left;
            }
            // Compare closeness between pairs of right sides and left sides. Find the
            // smallest pair.
            else if (Math.Abs(r1.Left - r2.Left) < Math.Abs(r1.Right - r2.Right))
            {
                p1x = r2.Left;
                p2x = r1.Left;
            }
            else
            {
                p1x = r2.Right;
                p2x = r1.Right;
            }
            
            // Compare top of r2 to bottom of r1.
            if (r1.Bottom < r2.Top)
            {
                p1y = r2.Top;
                p2y = r1.Bottom;
            }
            // Compare top of r1 to bottom of r2.
            else if (r1.Top > r2.Bottom)
            {
                p1y = r2.Bottom;
                p2y = r1.Top;
            }
            // Compare closeness between pairs of bottoms and tops. Find the
            // smallest pair.
            else if (Math.Abs(r1.Bottom - r2.Bottom) < Math.Abs(r1.Top - r2.Top))
            {
                p1y = r2.Bottom;
                p2y = r1.Bottom;
            }
            else
            {
                p1y = r2.Top;
                p2y = r1.Top;
            }

            // The two points combine the X and Y gaps into one straight-line distance.
            return distance(new Vector2(p1x, p1y), new Vector2(p2x, p2y));

        }
    }
}
