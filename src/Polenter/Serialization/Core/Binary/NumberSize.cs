/*
 * Chooses how many bytes an int needs: Zero for 0, B1 for 1 to 255, B2 for negatives or larger
 * values within the short range, and B4 beyond it. For example, -5 gives B2 and 40000 gives B4.
 */
namespace Polenter.Serialization.Core.Binary
{
    public static class NumberSize
    {
        public static byte GetNumberSize(int value)
        {
            if (value == 0)
                return Zero;
            if (value > short.MaxValue|| value < short.MinValue)
                return B4; //integer
                           
            if (value < 0 || value > 255)
                return B2; //short

            return B1; //byte  
        }
        
        public const byte Zero = 0; //for numbers 0
        public const byte B1 = 1; //for byte
        public const byte B2 = 2; //for short
        public const byte B4 = 4; //for integer
    }
}
