// Stand-in for CenterSpace.NMath.Core (the numeric library): only what src/ calls. NMathFunctions hands
// on to System.Math; IndexOutOfRangeException is the library's own exception type.

namespace CenterSpace.NMath.Core
{
    /// <summary>Elementary functions, handed on to System.Math.</summary>
    public static class NMathFunctions
    {
        public const double PI = System.Math.PI;

        public static float Abs(float x) { return System.Math.Abs(x); }
        public static double Abs(double x) { return System.Math.Abs(x); }
        public static int Abs(int x) { return System.Math.Abs(x); }

        public static float Sqrt(float x) { return (float)System.Math.Sqrt(x); }
        public static double Sqrt(double x) { return System.Math.Sqrt(x); }

        public static double Sin(double x) { return System.Math.Sin(x); }
        public static double Cos(double x) { return System.Math.Cos(x); }
        public static double Acos(double x) { return System.Math.Acos(x); }
    }

    /// <summary>
    /// The library's own index exception. It derives from System.Exception, NOT from
    /// System.IndexOutOfRangeException: src catches System's first and then this one.
    /// </summary>
    public class IndexOutOfRangeException : System.Exception
    {
        public IndexOutOfRangeException() { }
        public IndexOutOfRangeException(string message) : base(message) { }
        public IndexOutOfRangeException(string message, System.Exception inner) : base(message, inner) { }
    }
}
