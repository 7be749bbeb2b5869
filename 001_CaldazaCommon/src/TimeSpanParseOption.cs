namespace Caldaza.Common
{
    /// <summary>
    /// Specifies how to interpret double values as time spans.
    /// </summary>
    public enum TimeSpanParseOption
    {
        DoubleIsDay,
        DoubleIsHour,
        OmitMinusSign
    }
}
