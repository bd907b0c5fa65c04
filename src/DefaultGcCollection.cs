using System;
using System.Collections.Generic;
using AC_MiddleTierPublic;
using System.Drawing;

// namespace holds default implementation of the g-c based delta marker collection.
namespace BelveBex
{
    internal class DefaultGcCollection : IGCIndicatorCollection
    {
        /// <summary>
        /// List position is the key: the indexer casts MTEnum.GCIndicator to int, so add order must
        /// follow that enum's numbering.
        /// </summary>
        List<IGCIndicator> indicators = new List<IGCIndicator>(2);

        #region Constructor

        /// <summary>
        /// Default constructor .
        /// </summary>
        public DefaultGcCollection()
        {
            // Add the delta marker
            indicators.Add(new defaultGcIndicator("R", "R XX YY"));
            // The C entry must exist before its X position is set on the next line.
            indicators.Add(new defaultGcIndicator("C", "C XX YY"));
            (indicators[(int)MTEnum.GCIndicator.C] as defaultGcIndicator).IndicatorXPosition = 50.0f;
        }

        #endregion

        #region IGCIndicatorCollection Members

        /// <summary>
        /// Returns the enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IGCIndicator> GetEnumerator()
        {
            return indicators.GetEnumerator();
        }

        /// <summary>
        /// Return the particular indicator
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IGCIndicator this[MTEnum.GCIndicator key]
        {
            // A key whose int value is outside 0..1 throws ArgumentOutOfRangeException from the
            // list.
            get { return indicators[(int)key]; }
        }

        /// <summary>
        /// Gets or sets the gc indicator color
        /// </summary>
        public Color GcIndicatorColor
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        #endregion
      
    }
}
