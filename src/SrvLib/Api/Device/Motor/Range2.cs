/*
 * Min/max pair whose changes raise property notifications and that converts implicitly to and from
 * a two-value tuple. The constructor lowers min to max when they arrive out of order, e.g. (5, 3)
 * becomes (3, 3); the property setters do no such check.
 */
using System;
using Aurora.View;
using PropertyTools.DataAnnotations;

namespace AuroraMotor
{
    public class Range2<T> : NotifyPropertyChangedBase
          where T : IComparable<T>
    {
        private T _Min;

        public T Min
        {
            get => _Min;
            set => SetProperty(ref _Min, value);
        }

        private T _Max;

        public T Max
        {
            get => _Max;
            set => SetProperty(ref _Max, value);
        }

        public Range2() { }

        public Range2(T min, T max)
        {
            if (min.CompareTo(max) > 0)
                min = max;

            this.Min = min;
            this.Max = max;
        }

        public Range2((T, T) range)
            : this(range.Item1, range.Item2)
        {
        }

        public static implicit operator (T, T)(Range2<T> range) => (range.Min, range.Max);
        public static implicit operator Range2<T>((T, T) range) => new Range2<T>(range);
    }
}
