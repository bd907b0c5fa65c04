using System.Collections.Generic;

namespace BelveBex
{
    class TraceHelper
    {
        /// <summary>
        /// Sentinel that ends both lists. It is also compared against the double values in
        /// dataFreq.
        /// </summary>
        public const short TERMINATOR = -1;

        /*!
		 * This function searches a matched index or the closest index of
		 * the list with the input value compared with the values in the list.
		 * 
		 * \param freqValue input value used to search the list.
		 * \param cw_mode if the Data is CW?
		 * \param freqIndexMode if the Data is FrequencyIndex?
		 * \param dataFreq the frequency values, terminated by TERMINATOR.
		 * \param freqIndex the indexes into dataFreq, terminated by TERMINATOR.
		 * \return index of the Data list.
		 */
        public static int FindClosestValue(
            double freqValue, 
            bool cw_mode, bool freqIndexMode,
            System.Collections.Generic.List<double> dataFreq,
            System.Collections.Generic.List<int> freqIndex)
        {
            // Binary search for the index nearest freqValue. The searched values must be in
            // ascending order. The list needs at least one entry before TERMINATOR, because
            // counting starts at index 1 and reading past the end throws.
            int lastLow = 0;
            int minFreqIndex = 0;
            int i, j;
            int offset;
            int start;

            start = minFreqIndex = 0;
            /* Count the list size */
            i = 0;

            if (cw_mode == true)
            {
                do
                {
                    // i stops on the sentinel, so j = i - 1 is the last real entry.
                    i++;
                } while (dataFreq[i] != TERMINATOR);

                j = i - 1;

                /* More binary search code */
                int low = start;
                int high = j;
                bool notFound = true;
                while (low <= high)
                {
                    int mid = (low + high) / 2;

                    if (freqValue < dataFreq[mid]) /* compare to the middle */
                        high = mid - 1;
                    else if (freqValue > dataFreq[mid])
                        low = mid + 1;
                    else
                    {
                        notFound = false;
                        lastLow = mid;
                        break;
                    }
                }

                if (notFound)
                {
                    // Could've found at low or high, 
                    // best data is just around where we stopped
                    if (high < start)
                        high = start;
                    // Clamp both bounds into [start, i - 1] when freqValue lies outside the data
                    // range.
                    if (low > (i - 1))
                        low = i - 1;
                    // A tie goes to low. For data 100, 200 and value 150, the loop ends with low 1
                    // and high 0. Both distances are 50, so index 1 is returned.
                    lastLow = (dataFreq[low] - freqValue) <= (freqValue - dataFreq[high]) ? low : high;
                }
                offset = lastLow - start;
                return offset;
            }
            else
            {
                // In this mode, position k stands for dataFreq[freqIndex[k]], and those values
                // must ascend with k.
                do
                {
                    i++;
                } while (freqIndex[i] != TERMINATOR);

                j = i - 1;

                /* More binary search code */
                int low = start;
                int high = j;
                bool notFound = true;
                while (low <= high)
                {
                    int mid = (low + high) / 2;

                    if (freqValue < dataFreq[freqIndex[mid] + start]) /* compare to the middle */
                        high = mid - 1;
                    else if (freqValue > dataFreq[freqIndex[mid] + start])
                        low = mid + 1;
                    else
                    {
                        notFound = false;
                        lastLow = freqIndex[mid];
                        minFreqIndex = mid - start;
                        break;
                    }
                }

                if (notFound)
                {
                    if (high < start)
                        high = start;
                    if (low > (i - 1))
                        low = i - 1;
                    if ((dataFreq[freqIndex[low] + start] - freqValue) <= (freqValue - dataFreq[freqIndex[high] + start]))
                    {
                        lastLow = freqIndex[low];
                        minFreqIndex = low - start;
                    }
                    else
                    {
                        lastLow = freqIndex[high];
                        minFreqIndex = high - start;
                    }
                }
                // Returns the position in freqIndex when freqIndexMode is set; otherwise the
                // dataFreq index stored there.
                if (freqIndexMode == true)
                    return minFreqIndex;
                return lastLow;
            }
        }
    }
}
