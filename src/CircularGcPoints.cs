using System.Collections.Generic;
using System.Drawing;
using AC_MiddleTierPublic;

// Namespace. Holds the default smith chart c and r point on circle.
namespace BelveBex
{
    internal class CircularGcPoints : ICircularGcPoints
    {
        List<PointF> circularPoints = new List<PointF>(2);

        /// <summary>
        /// Constructor.
        /// </summary>
        public CircularGcPoints()
        {
            // Two entries are added up front because the setter only replaces existing list slots;
            // it cannot append.
            circularPoints.Add(new PointF());
            circularPoints.Add(new PointF());
        }
        #region ICircularGcPoints Members

        /// <summary>
        /// Gets and sets the particular item.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public PointF this[MTEnum.GCIndicator key]
        {
            // The key is cast to int, so only values 0 and 1 are valid; others throw
            // ArgumentOutOfRangeException.
            get { return circularPoints[(int)key]; }
            set { circularPoints[(int)key] = value; }
        }

        #endregion

        #region IEnumerable<PointF> Members

        /// <summary>
        /// Return the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<PointF> GetEnumerator()
        {
            return circularPoints.GetEnumerator();
        }

        #endregion
    }

}
