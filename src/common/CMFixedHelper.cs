/*
 * Converts between doubles, ints and 16.16 fixed-point ints, where ONE is 65536, and offers floor,
 * ceil and nearest-integer rounding on the fixed values.
 */
namespace com.prirevia.mobile.common
{
    public class CMFixedHelper
    {
        public const int MIN_VALUE = System.Int32.MinValue;
        public const int MAX_VALUE = System.Int32.MaxValue;
        public const int ONE = 1 << 16;
        public const int HALF = ONE / 2;

        public CMFixedHelper()
        {
        }

        public static int doubleToFixed(double d)
        {
            // Inputs above 32767 saturate to MaxValue and inputs below -32767 to MinValue + 1; any
            // other input rounds half away from zero, e.g. 1.5 gives 98304.
            if (d > HALF - 1)
            {
                return MAX_VALUE;
            }
            else if (d < -(HALF - 1))
            {
                return MIN_VALUE + 1;
            }
            return (int) (d * ONE + ((d < 0.0) ? -0.5 : 0.5));
        }

        public static double fixedToDouble(int fixed_Renamed)
        {
            return fixed_Renamed / (System.Double) ONE;
        }

        public static int integerToFixed(int i)
        {
            return (i << (16));
        }

        public static int fixedToInteger(int fixed_Renamed)
        {
            // Adds bit 15, the half bit, to the floor, so 1.5 (98304) gives 2 and -1.5 gives -1.
            return (floor(fixed_Renamed) + ((fixed_Renamed & HALF) >> 15));
        }

        public static int floor(int fixed_Renamed)
        {
            return ((fixed_Renamed >= 0) ? fixed_Renamed >> 16 : ~(~fixed_Renamed >> 16));
        }

        public static int ceil(int fixed_Renamed)
        {
            if (fixed_Renamed > System.Int32.MaxValue - (ONE - 1))
            {
                return System.Int16.MaxValue;
            }
            return floor(fixed_Renamed + (ONE - 1));
        }
    }
}
