using System;
using System.Linq;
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
            cycle.PropertyChanged += (s, e) => { if (e.PropertyName == "Length") lengthChanges++; };

            Assert.Equal(TimeSpan.Zero, cycle.Length);
            cycle.Values.Add(day);
            cycle.Values.Add(night);

            Assert.Equal(TimeSpan.FromHours(24), cycle.Length);
            Assert.True(day.IsCycleValue && night.IsCycleValue);
            Assert.Equal(2, lengthChanges);

            cycle.Values.Remove(night);
            Assert.False(night.IsCycleValue);
            Assert.Equal(TimeSpan.FromHours(16), cycle.Length);
        }

        [Fact]
        public void ACopiedCycleHasItsOwnFlaggedValues()
        {
            Cycle cycle = new Cycle { Time = TimeSpan.FromDays(1), Context = "light" };
            cycle.Values.Add(new DynamicValue { Time = TimeSpan.FromHours(12), Val = "on" });
            cycle.Values.Add(new DynamicValue { Time = TimeSpan.FromHours(12), Val = "off" });

            Cycle copy = new Cycle(cycle);
            ((DynamicValue)copy.Values[0]).Val = "dim";

            Assert.Equal(TimeSpan.FromDays(1), copy.Time);
            Assert.Equal("light", copy.Context);
            Assert.Equal(TimeSpan.FromHours(24), copy.Length);
            Assert.All(copy.Values.Cast<DynamicValue>(), v => Assert.True(v.IsCycleValue));
            Assert.Equal("on", ((DynamicValue)cycle.Values[0]).Val);
        }
    }
}
