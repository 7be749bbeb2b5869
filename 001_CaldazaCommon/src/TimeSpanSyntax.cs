/*
 * Time span layouts named by their first and last units, plus Invalid.
 */
namespace Caldaza.Common
{
    public enum TimeSpanSyntax
    {
        DayToSecond,
        DayToMinute,
        DayToHour,
        HourToSecond,
        HourToMinute,
        Hour,
        Day,
        Invalid
    }

}
