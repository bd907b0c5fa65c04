using System;

namespace BelveBex
{
    /// <summary>
    /// One state in the number-formatting state machine. All shared data lives on the controller,
    /// so the states hold nothing of their own.
    /// </summary>
    abstract class FormatState
    {
        #region Protected Types

        protected enum NextState { BASIC_FORMAT_STATE, GET_PREFIX_STATE, LESS_THAN_ONE_STATE };

        #endregion Protected Types

        #region Public Types

        /// <summary>
        /// The order must match prefixValue index for index. Index 6, A, means no prefix (1.0).
        /// </summary>
        internal enum prefixEnum { a, f, p, n, u, m, A, k, M, G, T };

        #endregion Public Types



        #region Public Properties

        public prefixEnum Prefix
        {
            get { return stateController.Prefix; }
            set { stateController.Prefix = value; }
        }

        public double TestValue
        {
            get { return stateController.TestValue; }
            set { this.stateController.TestValue = value; }
        }

        #endregion Public Properties



        #region Public Constructors

        /// <summary>
        /// Constructor of NumberFormatter State, purpose is to determine hold to keep 
        /// desired significant digits based on input value and other parameters.
        /// 
        /// after determination, the formatted value is used to create a string, then 
        /// the string is returned to be machined by other formatter.
        /// 
        /// Use Run() to kick off real work.
        /// </summary>
        /// <param name="controller">controller is a place for all machine to communicate 
        /// through.  The intension is to reduce the complexity that each state machine 
        /// has to know its upstream and downstream machines. </param>
        internal FormatState(FormatStateController controller)
        {
            stateController = controller;
        }

        #endregion Public Constructors



        #region Public Methods

        public abstract bool Run();

        #endregion Public Methods



        #region Protected Properties

        protected int Nad
        {
            get { return stateController.Nad; }
            set { stateController.Nad = value; }
        }

        protected bool IsNegative
        {
            get { return stateController.IsNegative; }
            set { stateController.IsNegative = value; }
        }

        protected string ResultString
        {
            get { return stateController.ResultString; }
            set { stateController.ResultString = value; }
        }

        protected int NumberOfCharacter
        {
            get { return stateController.NumberOfCharacter; }
            set { stateController.NumberOfCharacter = value; }
        }

        #endregion Protected Properties



        #region Protected Methods

        /// <summary>
        /// LESS_THAN_ONE_STATE has no case, so asking for it leaves NextState unchanged.
        /// </summary>
        protected void SetNextState(NextState stateEnum)
        {
            switch (stateEnum)
            {
                case NextState.BASIC_FORMAT_STATE: stateController.NextState = stateController.BasicFormatState; break;
                case NextState.GET_PREFIX_STATE: stateController.NextState = stateController.GetPrefixState; break;
            }
        }

        /// <summary>
        /// Picks the engineering prefix index that scales |value| into the range 1..1000. The index
        /// is clamped between a (0) and T (10). For example, 0.0047 is multiplied by 1000 once,
        /// giving 4.7 at index 5, m. A value of zero gives A.
        /// </summary>
        protected static prefixEnum GetPrefix(double value)
        {
            int prefixShift = (int)prefixEnum.A;   // The start pointer for the prefix array.
            string sign = "";           // Append sign for negtive number.

            if (value < 0)
            {
                sign = sign + '-';
                value = -value;
            }

            //  Modify TestValue to a 3 digits numbre by shifting.
            while (value != 0 && value < 1 && prefixShift > 0)
            {
                value = value * 1000;
                prefixShift--;
            }

            // The checks are strict (> 1000 and < 1), so exactly 1000 stays unscaled and prints as
            // 1000 rather than 1k.
            while (value != 0 && value > 1000 && prefixShift < (int)prefixEnum.T)
            {
                value = value / 1000;
                prefixShift++;
            }
            prefixEnum localPrefix = (prefixEnum)prefixShift;
            return localPrefix;
        }

        /// <summary>
        /// Math.Round rounds, it does not truncate, so 2.7 has an integer part of 3 and a
        /// fraction of 0.3; its digits are counted in full, also past the range of long. The
        /// fraction length is the digit count after "0.". It is based on culture-dependent
        /// ToString, and can be wrong for exponent-form output.
        /// </summary>
        public static void GetNumberPartsLength(double theDecNumber, out int integerLength, 
            out int fractionLength)
        {
            double integerPart = System.Math.Round(theDecNumber);
            double fractionPart = System.Math.Abs(theDecNumber - integerPart);
            int returnIntegerLength, returnFractionLength;

            string stringIntergerPart = integerPart.ToString("F0");
            returnIntegerLength = stringIntergerPart.Length;
            string stringFractionPart = fractionPart.ToString();

            returnFractionLength = stringFractionPart.Length;

            --returnFractionLength;

            integerLength = returnIntegerLength;
            fractionLength = returnFractionLength;
        }

        protected int GetTrueStringLength()
        {
            int tl;
            double f = TestValue;
            string s = f.ToString();
            // This F18 string replaces the earlier ToString result. Trailing zeros are trimmed, so
            // 0.5 measures as "0.5", length 3. An integer value keeps its trailing decimal point.
            s = TestValue.ToString("F18");
            tl = s.Length;
            char[] fc = { '0' };

            string t = s.TrimEnd(fc);
            int length = t.Length;
            return length;

        }

        protected int GetNumberOfDecimalPlace(double theDecNumber)
        {
            int integerPart = System.Convert.ToInt32(theDecNumber);
            double decimalPart = System.Math.Abs(theDecNumber - integerPart);
            int returnIntegerLength, returnFractionLength;
            int numberToDisplay;

            string stringIntergerPart = integerPart.ToString();
            returnIntegerLength = stringIntergerPart.Length;
            string stringFractionPart = decimalPart.ToString();
            returnFractionLength = stringFractionPart.Length;
            --returnFractionLength;

            numberToDisplay = returnIntegerLength + returnFractionLength;

            int numberOfDecimalPlace = 0;
            // This is returned only when the digits overflow NumberOfCharacter. Otherwise it is 0.
            if (numberToDisplay > NumberOfCharacter)
            {
                // more decimal points to show that number of characters can hold.
                numberOfDecimalPlace = (NumberOfCharacter - returnIntegerLength) - 1;
            }

            return numberOfDecimalPlace;

        }

        protected bool IsInteger(double d)
        {
            try
            {
                // Written and parsed with the invariant culture. A fraction, or a value past int,
                // makes int.Parse overflow.
                int.Parse(d.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        #endregion Protected Methods

        /// <summary>
        /// Each entry is the multiplier for the prefixEnum member at the same index.
        /// </summary>
        protected static double[] prefixValue = { 1e-18, 1e-15, 1e-12, 1e-9, 1e-6, 1e-3, 1.0, 1e+3, 1e+6, 1e+9, 1e+12 };

        private FormatStateController stateController;

    }

    class GetPrefixState : FormatState
    {

        #region Public Constructors

        public GetPrefixState(FormatStateController controller)
            : base(controller)
        {

        }

        #endregion Public Constructors



        #region Public Methods

        public override bool Run()
        {
            // TestValue may be negative here, and GetPrefix selects its prefix from the absolute
            // value.
            Prefix = GetPrefix(TestValue);
            double prefixValueInUse = prefixValue[(int)Prefix];

            TestValue = TestValue / prefixValueInUse;
            SetNextState(NextState.BASIC_FORMAT_STATE);
            // Returning false keeps FormatString looping, so BasicFormatState then runs again on
            // the scaled value.
            return false;

        }

        #endregion Public Methods

    }

    class BasicFormatState : FormatState
    {

        #region Public Constructors

        public BasicFormatState(FormatStateController controller)
            : base(controller)
        {

        }

        #endregion Public Constructors

        #region Public Methods

        public override bool Run()
        {
            // The sign is stripped only once. The second pass sees a positive value, so IsNegative
            // and the reduced width are not applied twice.
            if (TestValue < 0)
            {
                IsNegative = true;
                NumberOfCharacter = NumberOfCharacter - 1;   //The value has negative sign 
                // in the string.
                TestValue = -TestValue;
            }
            int trueStringLength = GetTrueStringLength();

            if (trueStringLength > NumberOfCharacter)
            {
                // Too many digits sends a value to the prefix state only when it is below 1 and no
                // prefix is in use yet, so a value still below 1 with the prefix a keeps a. A large
                // value goes on to the integer-length check instead.
                if (TestValue < 1 && Prefix == prefixEnum.A)
                {
                    SetNextState(NextState.GET_PREFIX_STATE);
                    return false;
                }
            }

            // Get parts length to find how many digits is for integer part and decimal 
            // part.
            int integerLength, fractionLength;
            GetNumberPartsLength(TestValue, out integerLength, out fractionLength);

            //  Check how many characters left to fill in for decimal points.
            int howManyLeft = NumberOfCharacter - integerLength - 1;

            //  If no space left for decimal points, get prefix, unless one is in use (a value
            //  above T keeps T).
            if (howManyLeft <= 0 && Prefix == prefixEnum.A)
            {
                SetNextState(NextState.GET_PREFIX_STATE);
                return false;
            }

            //  At this point, integer part is less than number of character could display 
            // and decimal points
            //  is also able to fill in left over spaces.

            //  Save one character for prefix if there is a prefix.
            if (Prefix != prefixEnum.A) howManyLeft--;

            // restrict number of decimal places to number adjusted digits
            if (howManyLeft > Nad)
                howManyLeft = Nad;
            // A value above T keeps all its integer digits.
            if (howManyLeft < 0)
                howManyLeft = 0;

            // Decimals are capped at Nad, which is 4 by default. Example: 3.14159265 becomes
            // 3.1416.
            TestValue = System.Math.Round(TestValue, howManyLeft);

            // Put the value into real string, add negation sign if the sign was 
            // stripped.
            if (IsNegative)
                ResultString += "-" + TestValue;
            else ResultString += TestValue;

            //  Write unit to the string if there is a prefix string.
            if (Prefix != prefixEnum.A)
                ResultString += Prefix;

            return true;

        }

        #endregion Public Methods

    }

    /// <summary>
    /// Runs the formatting states until one returns true, then returns the assembled string. Each
    /// call to FormatString resets the state first, so a single instance can be reused.
    /// </summary>
    class FormatStateController
    {

        #region Public Properties

        public int Nad
        {
            get { return nad; }
            set { nad = value; }
        }

        public bool IsNegative
        {
            get { return isNegative; }
            set { this.isNegative = value; }
        }

        public double TestValue
        {
            get { return rawValue; }
            set { this.rawValue = value; }
        }

        public FormatState.prefixEnum Prefix
        {
            get { return prefix; }
            set { this.prefix = value; }
        }

        public int NumberOfCharacter
        {
            get { return numberOfCharacter; }
            set { numberOfCharacter = value; }
        }

        public string ResultString
        {
            get { return resultString; }
            set { resultString = value; }
        }

        #endregion Public Properties





        #region Public Constructors

        public FormatStateController()
        {
            Init();
        }

        #endregion Public Constructors



        #region Public Methods

        public string FormatString(double rawValue)
        {
            // Init clears the sign, the prefix and the result. Width lost to a negative sign is
            // given back after the run, so it does not carry over into the next call.
            Init();

            TestValue = rawValue;

            bool done = false;
            while (!done)
            {
                done = NextState.Run();
            }
            if (isNegative)
                numberOfCharacter++;

            return resultString;
        }

        #endregion Public Methods

        #region Public Fields

        public FormatState BasicFormatState;
        public FormatState GetPrefixState;
        public FormatState NextState;

        #endregion Public Fields


        #region Private Fields

        private bool isNegative;
        private int nad = 4;       //  Number of adjusted digit.
        private double rawValue;
        private FormatState.prefixEnum prefix;
        private int numberOfCharacter = 9;
        private string resultString;

        #endregion Private Fields



        #region Private Methods

        private void Init()
        {
            BasicFormatState = new BasicFormatState(this);
            GetPrefixState = new GetPrefixState(this);
            Prefix = FormatState.prefixEnum.A;
            isNegative = false;
            resultString = null;
            NextState = BasicFormatState;
        }

        #endregion Private Methods

    }
}
