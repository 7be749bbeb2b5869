/*
 * Covers Caldaza time-span text handling and two editing controls. TimeSpanExtension parses
 * "d.hh:mm" and plain numbers, whose unit is chosen by the parse option. It also writes spans back
 * in their shortest form and builds readable phrases. TimeSpanBox and TimeSpanPicker clamp their
 * Value between Min and Max, including when a key clears the days field.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Caldaza.Common;
using Caldaza.Common.Controls;
using Xunit;

namespace Xeml.Tests.Caldaza
{
    public class TimeSpanTests
    {
        [Fact]
        public void ParsesEachSyntaxAndWritesTheShortestCodeBack()
        {
            Assert.Equal(new TimeSpan(2, 5, 30, 0), TimeSpanExtension.Parse("2.05:30"));
            // A bare number is taken as days by default.
            Assert.Equal(TimeSpan.FromDays(3), TimeSpanExtension.Parse("3"));
            Assert.Equal(TimeSpan.FromHours(3), TimeSpanExtension.Parse("3", TimeSpanParseOption.DoubleIsHour));
            Assert.Equal("1.04", new TimeSpan(1, 4, 0, 0).OptimizedStringRepresentation(TimeSpanParseOption.DoubleIsDay));
            // Under DoubleIsDay, "5" would mean five days, so five hours is written in the hh:mm
            // form.
            Assert.Equal("05:00", TimeSpan.FromHours(5).OptimizedStringRepresentation(TimeSpanParseOption.DoubleIsDay));
            Assert.Equal("5", TimeSpan.FromHours(5).OptimizedStringRepresentation(TimeSpanParseOption.DoubleIsHour));
            // OmitMinusSign drops the sign, so −2 hours gives "02:00".
            Assert.Equal("02:00", TimeSpan.FromHours(-2).OptimizedStringRepresentation(TimeSpanParseOption.OmitMinusSign));
        }

        [Fact]
        public void RefusedTextIsInvalidAndParsesAsZero()
        {
            // 25 is out of range for the hours field, so the text is refused.
            Assert.Equal(TimeSpanSyntax.Invalid, TimeSpanExtension.Evaluate("25:00", TimeSpanParseOption.DoubleIsDay));
            // Unparseable text yields TimeSpan.Zero and not an exception.
            Assert.Equal(TimeSpan.Zero, TimeSpanExtension.Parse("abc"));
        }

        [Fact]
        public void ReadablePhrasesNameWeeksForDurationsAndDaysForPoints()
        {
            Assert.Equal("2 weeks, 3 hours", new TimeSpan(14, 3, 0, 0).ReadableValueDuration());
            Assert.Contains("day 7", TimeSpan.FromDays(7).ReadableValuePoint());
        }

        [Fact]
        public void TimeSpanBoxAndPickerClampToMinAndMax()
        {
            TimeSpanBox box = new TimeSpanBox();
            box.Min = TimeSpan.Zero;
            box.Max = TimeSpan.FromDays(2);
            // Values past Max or below Min are clamped and not refused.
            box.Value = TimeSpan.FromDays(5);
            Assert.Equal(TimeSpan.FromDays(2), box.Value);
            box.Value = TimeSpan.FromHours(-3);
            Assert.Equal(TimeSpan.Zero, box.Value);

            global::TimeSpanPicker.TimeSpanPicker picker = new global::TimeSpanPicker.TimeSpanPicker();
            picker.Value = TimeSpan.FromHours(10);
            // Lowering Max below the current value pulls the value down to the new Max.
            picker.Max = TimeSpan.FromHours(4);
            Assert.Equal(TimeSpan.FromHours(4), picker.Value);
            picker.Value = TimeSpan.FromHours(-1);
            Assert.Equal(TimeSpan.Zero, picker.Value);

            // Delete and Backspace clear the days field only down to Min.
            box.Min = picker.Max = TimeSpan.FromDays(1);
            picker.Min = TimeSpan.FromHours(20);
            foreach (Keys key in new[] { Keys.Delete, Keys.Back })
            {
                box.Value = new TimeSpan(1, 5, 0, 0);
                // Clearing the days of 1.05:00 leaves 5 hours, below the box's one-day Min, so the
                // value becomes one day.
                Press(box, key);
                Assert.Equal(TimeSpan.FromDays(1), box.Value);
                picker.Value = new TimeSpan(1, 0, 0, 0);
                // Clearing the days of one day leaves zero, below the picker's 20-hour Min, so the
                // value becomes 20 hours.
                Press(picker, key);
                Assert.Equal(TimeSpan.FromHours(20), picker.Value);
            }
        }

        /// <summary>Gives the control the focus (its days field) and presses the key.</summary>
        private static void Press(Control ctrl, Keys key)
        {
            // OnGotFocus and OnKeyDown are protected, so they are invoked by reflection without
            // real focus or a message loop.
            typeof(Control).GetMethod("OnGotFocus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ctrl, new object[] { EventArgs.Empty });
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ctrl, new object[] { new KeyEventArgs(key) });
        }
    }
}
