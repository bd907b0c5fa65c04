namespace BelveBex
{
    /// <summary>
    /// Fixed grid layout: the number of vertical (x) divisions of a rectangular grid.
    /// </summary>
    internal static class Baseline
    {
        public const int NumberOfXDivision = 10;
    }
}
