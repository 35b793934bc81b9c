// Stand-in for the Aurora host's motion types: the members this plug-in calls.
namespace Aurora.Api
{
    public enum TargetPosType
    {
        Absolute,
        Relative
    }

    public enum eErrorCode
    {
        OK = 0
    }

    public class Position
    {
    }

    public class Range<T>
    {
        public T Min { get; set; }
        public T Max { get; set; }

        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public Range((T, T) range)
            : this(range.Item1, range.Item2)
        {
        }

        public static implicit operator (T, T)(Range<T> range) => (range.Min, range.Max);
        public static implicit operator Range<T>((T, T) range) => new Range<T>(range);
    }
}
