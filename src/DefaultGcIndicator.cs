/*
 * Supplies a fixed indicator whose label and readout text are set once at construction; only the X
 * position can change afterwards, while the Y value, on state and readout visibility stay
 * constant.
 */
using AC_MiddleTierPublic;

// namespace holds default implementation of the g/c based delta marker collection.
namespace BelveBex
{
    internal class defaultGcIndicator : IGCIndicator
    {
        // Local delta marker variables.
        private string label;
        private string readOut;
        /// <summary>
        /// Starts at 100; DefaultGcCollection moves its C indicator to 50, so the R indicator keeps
        /// this value.
        /// </summary>
        private float ix = 100F;

        public defaultGcIndicator(string label, string readOut)
        {
            this.label = label;
            this.readOut = readOut;
        }

        #region IGCIndicator Members

        public string IndicatorLabel
        {
            get { return label; }
        }

        public float IndicatorXPosition
        {
            get { return ix; }
            set { ix = value; }
        }

        public float IndicatorYValue
        {
            get { return -10F; }
        }

        public bool IsOn
        {
            get { return true; }
        }

        public bool IsReadoutStringOn
        {
            get { return true; }
        }

        public string ReadoutString
        {
            get { return readOut; }
        }

        #endregion
    }
}
