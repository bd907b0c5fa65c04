namespace BelveBex.Marker
{
    using AC_MiddleTierPublic;

    /// <summary>
    /// Common state for marker searches: the search range and a translator between data points and
    /// index or frequency values.
    /// </summary>
    abstract class MarkerSearch
    {
        /// <summary>
        /// reference to the searchrange object
        /// </summary>
        private IMarkerSearchRange searchRangeInterface;

        /// <summary>
        /// Translator for converting the the datapoints to their corresponding index or frequency,value
        /// </summary>
        protected DataPointTranslator dpTranslator = new IndexBasedTranlator(false);

        /// <summary>
        /// true if single point mode
        /// </summary>
        protected bool isSinglePoint;

        public MarkerSearch()
        {
        }

        /// <summary>
        /// to refer to the search range information
        /// </summary>
        protected IMarkerSearchRange SearchRangeInterface
        {
            get { return searchRangeInterface; }
            set { searchRangeInterface = value; }
        }

        /// <summary>
        /// Property for the updating the dpTranslator's is single point property
        /// </summary>
        public bool IsSinglePoint
        {
            get { return isSinglePoint; }

            // Sets the field and the translator together so they cannot diverge; assigning
            // dpTranslator directly instead would leave them out of step.
            set
            {
                isSinglePoint = value;
                dpTranslator.IsSinglePoint = value;
            }
        }
    }
}
