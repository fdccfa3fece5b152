/*
 * Holds a high and a low long bound behind read/write properties; any value a constructor omits
 * starts at zero, so new ResLimit(500) gives HighValue 500 and LowValue 0.
 */
namespace AppView
{
    public class ResLimit : IResLimit
    {
        long highVal;
        long lowVal;

        public long HighValue { get { return highVal; } set { highVal = value; } }
        public long LowValue { get { return lowVal; } set { lowVal = value; } }


        public ResLimit()
        {
            highVal = 0;
            lowVal = 0;
        }

        public ResLimit(long highVal)
        {
            this.highVal = highVal;
            this.lowVal = 0;
        }

        public ResLimit(long highVal, long lowVal)
        {
            this.highVal = highVal;
            this.lowVal = lowVal;
        }

    }//class
}//namespace
