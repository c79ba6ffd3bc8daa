using System;

/// <summary>
/// Both ends are inclusive; min is assumed not to be above max, otherwise nothing is contained.
/// </summary>
[Serializable]
public class Interval<T> where T : IComparable<T>
{
    public T min;
    public T max;

    public Interval(T min, T max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// Check if a value is contained in the in the interval
    /// </summary>
    /// <param name="value">Value to check</param>
    /// <returns>True if value is between min and max</returns>
    public bool Contains(T value)
    {
        return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
    }
}
