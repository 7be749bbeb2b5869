/*
 * Checks how the story board's tree of stories and splits resolves dynamic terms over time. A
 * split sees its parent story's values up to its own time point, and its own values override them.
 * It also reports the parent's variables alongside its own. Each test adds the story to
 * XemlDocument.StoryBoard first, then adds the split under the node that call returned. Variable
 * builds a DynamicTerm from alternating hours and integer values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xeml.Document;
using Xunit;

namespace Xeml.Tests.Document
{
    public class StoryTests
    {
        private static DynamicTerm Variable(string termId, string context, params int[] hoursAndValues)
        {
            DynamicTerm t = new DynamicTerm(termId);
            // The pairs are read two at a time, so (0, 20, 5, 22) gives 20 at hour 0 and 22 at
            // hour 5; an odd count indexes past the array on the last pair.
            for (int i = 0; i < hoursAndValues.Length; i += 2)
            {
                t.Values.Add(new DynamicValue { Context = context, Time = TimeSpan.FromHours(hoursAndValues[i]), Val = hoursAndValues[i + 1].ToString() });
            }
            return t;
        }

        [Fact]
        public void AnObservationPointReportsANewTimePointUnderThatPropertysName()
        {
            ObservationPoint op = new ObservationPoint();
            List<string> changed = new List<string>();
            op.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            op.TimePoint = TimeSpan.FromHours(3);
            // Setting the same time again raises no second event, so only one name is recorded.
            op.TimePoint = TimeSpan.FromHours(3);
            Assert.Equal(new[] { "TimePoint" }, changed);
        }

        [Fact]
        public void SplitInheritsParentValuesUpToItsTimeAndOwnValuesOverride()
        {
            XemlDocument doc = new XemlDocument();
            Story story = new Story { Label = "control" };
            StorySplit split = new StorySplit { Label = "cold", TimePoint = TimeSpan.FromHours(6) };
            var node = doc.StoryBoard.Add(story);
            doc.StoryBoard.Add(node, split);
            story.Variables.Add(Variable("XEO:T", "temp", 0, 20, 5, 22, 10, 24));
            split.Variables.Add(Variable("XEO:T", "temp", 5, 4, 8, 2));

            // Worked case: the parent has values at 0, 5 and 10 h, and the split starts at 6 h
            // with values at 5 and 8 h. The parent's 10 h value falls after the split and is
            // dropped, and the split's 5 h value (4) replaces the parent's 22. This leaves hours
            // 0, 5 and 8.
            Dictionary<TimeSpan, DynamicValueBase> history = split.HistoryValues("XEO:T", "temp");

            Assert.Equal(new[] { 0, 5, 8 }, history.Keys.Select(t => (int)t.TotalHours).OrderBy(h => h));
            Assert.Equal("20", ((DynamicValue)history[TimeSpan.Zero]).Val);
            Assert.Equal("4", ((DynamicValue)history[TimeSpan.FromHours(5)]).Val);
            // The story has no parent, so its history is just its own three values.
            Assert.Equal(3, story.HistoryValues("XEO:T", "temp").Count);
            // A context the term does not carry gives an empty dictionary, not an exception.
            Assert.Empty(split.HistoryValues("XEO:T", "light"));
        }

        [Fact]
        public void AllOverParametersOfASplitHoldTheParentsAndItsOwnVariables()
        {
            XemlDocument doc = new XemlDocument();
            Story story = new Story();
            StorySplit split = new StorySplit { TimePoint = TimeSpan.FromHours(2) };
            doc.StoryBoard.Add(doc.StoryBoard.Add(story), split);
            DynamicTerm light = Variable("XEO:L", "intensity", 0, 100);
            light.Values.Add(new DynamicValue { Context = "colour", Val = "red" });
            story.Variables.Add(light);
            DynamicTerm water = Variable("XEO:W", "amount", 3, 5);
            split.Variables.Add(water);

            // Keys are the terms themselves, and each list holds the contexts of that term's
            // values in the order the values were added.
            Dictionary<DynamicTerm, List<string>> all = split.AllOverParameters();

            Assert.Equal(new[] { "intensity", "colour" }, all[light]);
            Assert.Equal(new[] { "amount" }, all[water]);
            // The story sees only its own light term, not the split's water term.
            Assert.Single(story.AllOverParameters());
            // The parent's term ids come first, then the split's own.
            Assert.Equal(new[] { "XEO:L", "XEO:W" }, split.InheritedVariablesTerms());
        }

        [Fact]
        public void AVariableThatIsNoDynamicTermIsRefused()
        {
            XemlDocument doc = new XemlDocument();
            Story story = new Story();
            doc.StoryBoard.Add(story);
            // A plain Term among the variables makes AllOverParameters throw InvalidCastException
            // instead of being skipped.
            story.Variables.Add(new Term("XEO:X"));

            Assert.Throws<InvalidCastException>(() => story.AllOverParameters());
        }

        [Fact]
        public void TimePointsOfAlteringListSplitAndValueTimesFromTheGivenTime()
        {
            XemlDocument doc = new XemlDocument();
            Story story = new Story();
            StorySplit split = new StorySplit { TimePoint = TimeSpan.FromHours(4) };
            doc.StoryBoard.Add(doc.StoryBoard.Add(story), split);
            story.Variables.Add(Variable("XEO:T", "temp", 0, 1, 2, 1, 6, 1));
            split.Variables.Add(Variable("XEO:T", "temp", 6, 3));

            // Worked case from hour 3: the parent's values at 0 and 2 h lie before it and are left
            // out. The split's start at 4 h is listed, and the 6 h value is listed once, although
            // both the parent and the split have one there.
            Assert.Equal(new[] { 4, 6 }, doc.StoryBoard.TimePointsOfAltering(TimeSpan.FromHours(3)).Select(t => (int)t.TotalHours));
        }
    }
}
