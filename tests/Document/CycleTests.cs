/*
 * Checks that a Cycle derives its Length from its values and flags only its own values as cycle
 * values. A 16-hour and an 8-hour value give 24 hours. Removing the 8-hour value leaves 16 hours
 * and clears its flag.
 */
using System;
using Xeml.Document;
using Xunit;

namespace Xeml.Tests.Document
{
    public class CycleTests
    {
        [Fact]
        public void LengthIsTheSumOfTheValuesAndOnlyCycleMembersAreFlagged()
        {
            Cycle cycle = new Cycle();
            DynamicValue day = new DynamicValue { Time = TimeSpan.FromHours(16), Val = "light" };
            DynamicValue night = new DynamicValue { Time = TimeSpan.FromHours(8), Val = "dark" };
            int lengthChanges = 0;
            // Counts Length notifications, one for each added value.
            cycle.PropertyChanged += (s, e) => { if (e.PropertyName == "Length") lengthChanges++; };

            Assert.Equal(TimeSpan.Zero, cycle.Length);
            Assert.Equal(";", (string)(ValueBase)cycle);
            cycle.Values.Add(day);
            cycle.Values.Add(night);

            Assert.Equal(TimeSpan.FromHours(24), cycle.Length);
            Assert.True(day.IsCycleValue && night.IsCycleValue);
            Assert.Equal(2, lengthChanges);

            cycle.Values.Remove(night);
            Assert.False(night.IsCycleValue);
            Assert.Equal(TimeSpan.FromHours(16), cycle.Length);
        }
    }
}
