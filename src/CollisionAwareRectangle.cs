/*
 * Stores an axis-aligned box as a center point plus half-width and half-height. A point is tested
 * by turning it into a 2x2 box and comparing center distances with the summed half-extents.
 */
using System.Drawing;


namespace BelveBex
{
    public class CollisionAwareRectangle
    {
        const int MIN_WIDTH = 2;
        const int MIN_HEIGHT = 2;

        int extentX;
        int extentY;
        int x;
        int y;

        public CollisionAwareRectangle()
        {
        }

        public CollisionAwareRectangle(Point point, Size size)
        {
            SetExtent(point.X, point.Y, size.Width, size.Height);
        }

        public CollisionAwareRectangle(int x, int y, int width, int height)
        {
            SetExtent(x, y, width, height);
        }

        public CollisionAwareRectangle(Point point)
        {
            SetExtent(point.X, point.Y, MIN_WIDTH, MIN_HEIGHT);
        }


        /// <summary>
        /// Integer halving drops odd remainders: SetExtent(10, 20, 5, 4) gives half-extents 2 and 2
        /// and center (12, 22).
        /// </summary>
        public void SetExtent(int x, int y, int w, int h)
        {
            extentX = w / 2;
            extentY = h / 2;
            this.x = x + extentX;
            this.y = y + extentY;
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }

        /// <summary>
        /// Compares only the horizontal distance, so any point whose column overlaps the box counts
        /// as a hit whatever its vertical position.
        /// </summary>
        bool IsHitImpl(CollisionAwareRectangle target)
        {
            float distX = CenterSpace.NMath.Core.NMathFunctions.Abs((float)(target.X - X));
            float distY = CenterSpace.NMath.Core.NMathFunctions.Abs((float)(target.Y - Y));

            bool x = distX < (extentX + target.extentX);

            return x;
        }

        /// <summary>
        /// Uses strict comparison on both axes. For box (0,0,10,10) with center (5,5), point (9,5)
        /// becomes center (10,6), and distX 5 &lt; 6 is a hit. Point (12,5) gives distX 8 and
        /// misses.
        /// </summary>
        bool IsHitFullImpl(CollisionAwareRectangle target)
        {
            float distX = CenterSpace.NMath.Core.NMathFunctions.Abs((float)(target.X - X));
            float distY = CenterSpace.NMath.Core.NMathFunctions.Abs((float)(target.Y - Y));

            bool x = distX < (extentX + target.extentX);
            bool y = distY < (extentY + target.extentY);

            return x && y;
        }

        public bool IsFullyHit(Point point)
        {
            CollisionAwareRectangle testRect = new CollisionAwareRectangle(point);
            return IsHitFullImpl(testRect);
        }

        public bool IsHit(Point point)
        {
            CollisionAwareRectangle testRect = new CollisionAwareRectangle(point);
            return IsHitImpl(testRect);
        }

    }
}
