using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xeml.Document;
using Xeml.Visualization;
using Xeml.Visualization.Controls;
using Xunit;

namespace Xeml.Tests.Visualization
{
    /// <summary>
    /// The viewer with its mouse and keys reachable from the tests.
    /// </summary>
    internal class TestViewer : XemlViewer
    {
        /// <summary>
        /// Element positions are floats, and the casts truncate them to whole pixels.
        /// </summary>
        public void Down(float x, float y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, (int)x, (int)y, 0)); }
        public void Drag(float x, float y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, (int)x, (int)y, 0)); }
        public void Up(float x, float y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, (int)x, (int)y, 0)); }
        public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
    }

    internal class TestScale : MultiTimeLineScale
    {
        public void DragLine(int from, int to)
        {
            // Down, move and up must come in this order to act as one drag; y is kept at 5 so
            // every event is in the same row.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from, 5, 0));
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to, 5, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to, 5, 0));
        }
        public void DoubleClickAt(int x) { OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, 5, 0)); }
    }

    public class TimelineTests
    {
        /// <summary>Row headers (50) plus the offset (10): where time zero is drawn.</summary>
        const int Origin = 60;

        private Story story;
        private StorySplit split;
        private ObservationPoint op;
        private ObservationPoint splitOp;
        private Event ev;

        /// <summary>
        /// A story with an observation point at day 1 and an event at 36 h, split at day 2 into a
        /// story with an observation point at day 3.
        /// </summary>
        private XemlDocument MakeDocument()
        {
            XemlDocument doc = new XemlDocument();
            story = new Story { Label = "Control" };
            split = new StorySplit { Label = "Drought", TimePoint = TimeSpan.FromDays(2) };
            op = new ObservationPoint { TimePoint = TimeSpan.FromDays(1) };
            splitOp = new ObservationPoint { TimePoint = TimeSpan.FromDays(3) };
            ev = new Event { TimePoint = TimeSpan.FromHours(36) };
            story.ObservationPoints.Add(op);
            story.Events.Add(ev);
            split.ObservationPoints.Add(splitOp);
            // The split is added under the node returned for the story, which makes it a branch of
            // that story.
            doc.StoryBoard.Add(doc.StoryBoard.Add(story), split);
            return doc;
        }

        private static TimeRegionPixelMapper FourDaysSplitAtDayOne()
        {
            TimeRegionPixelMapper m = new TimeRegionPixelMapper();
            m.SplitRegion(TimeSpan.FromDays(4));
            m.SplitRegion(TimeSpan.FromDays(1));
            return m;
        }

        [Fact]
        public void MapperSplitZoomAndMergeGiveWidthsAndTimes()
        {
            // 60 minutes per pixel: one day is 24 px
            TimeRegionPixelMapper m = FourDaysSplitAtDayOne();
            // At the standard 60 minutes per pixel, 4 days split at day one give 1 day (24 px) and
            // 3 days (72 px).
            Assert.Equal(new[] { 24, 72 }, m.Regions.Select(r => r.PxLength));
            Assert.Equal(TimeSpan.FromDays(1), m.MapPoint(24));

            // a point on a border splits nothing
            m.SplitRegion(TimeSpan.FromDays(1));
            Assert.Equal(2, m.Regions.Count);

            // zooming the first day to 48 px: 30 minutes per pixel there
            m.Regions.First.Value.PxLength = 48;
            Assert.Equal(48, m.MapPoint(TimeSpan.FromDays(1)));
            Assert.Equal(48 + 72, m.MapPoint(TimeSpan.FromDays(4)));

            // merging keeps the 120 px of both: 4 days at 48 minutes per pixel
            List<TimeRegion> removed = new List<TimeRegion>();
            m.Regions.RegionRemoved += (s, e) => removed.Add(e.TimeRegion);
            TimeRegion firstDay = m.Regions.First.Value;
            m.UnSplitRegion(TimeSpan.FromDays(1));
            TimeRegion merged = m.Regions.Single();
            // The first day's region is the one reported as removed; the merged region takes over
            // its span.
            Assert.Same(firstDay, removed.Single());
            Assert.Equal(TimeSpan.FromDays(4), merged.Length);
            Assert.Equal(120, merged.PxLength);
            // 5760 minutes over 120 px is 48 minutes per pixel, so day 2 (2880 minutes) lands at
            // 60 px.
            Assert.Equal(60, m.MapPoint(TimeSpan.FromDays(2)));

            // a region cleared away belongs to no list any more
            m.Clear();
            // -1 marks a region that is in no list.
            Assert.Equal(-1, merged.StartPx);
            Assert.Equal(-1, m.Regions.StartPxOf(merged));
        }

        [Fact]
        public void ZoomAndLogicPixelSizeKeepTheResolutionInRange()
        {
            TimeRegionPixelMapper m = FourDaysSplitAtDayOne();
            TimeRegion day = m.Regions.First.Value;

            // 2000 px for 1440 minutes: one minute per pixel
            day.PxLength = 2000;
            Assert.Equal(1, day.MinutesPerPixel);
            // The day ends at 1440 px, not at the 2000 px that were asked for.
            Assert.Equal(1440, m.MapPoint(TimeSpan.FromDays(1)));

            // two pixels per logic pixel doubles the standard 60 minutes, back and forth
            m.LogicPxSize = 2;
            m.LogicPxSize = 1;
            m.LogicPxSize = 2;
            // 1440 minutes at 120 per logic pixel is 12 logic pixels, or 24 px.
            Assert.Equal(120, day.MinutesPerPixel);
            Assert.Equal(24, day.PxLength);

            // narrower than one logic pixel: the day is one logic pixel
            day.PxLength = 1;
            Assert.Equal(1440, day.MinutesPerPixel);
            Assert.Equal(2, day.PxLength);
        }

        [Fact]
        public void ScaleSliderZoomsOneRegionAndDoubleClickSplitsAndMerges()
        {
            TestScale scale = new TestScale();
            scale.PxMapper = FourDaysSplitAtDayOne();
            TimeRegionPixelMapper m = scale.PxMapper;

            // the end line of day one dragged 24 px right: the next region gives up the width
            scale.DragLine(Origin + 24, Origin + 48);
            Assert.Equal(48, m.MapPoint(TimeSpan.FromDays(1)));
            Assert.Equal(96, m.Regions.Last.Value.EndPx);
            Assert.Equal(200, m.Regions.First.Value.ZoomFactor);

            // at 90 minutes per pixel, 24 px into the second region is 60 h
            scale.DoubleClickAt(Origin + 48 + 24);
            Assert.Equal(3, m.Regions.Count);
            Assert.Equal(TimeSpan.FromHours(60), m.Regions.First.Next.Value.End);
            Assert.Equal(TimeSpan.FromDays(1), m.Regions.First.Value.End);
            // A double-click on the border at day one merges the first two regions, so the merged
            // one ends at 60 h.
            scale.DoubleClickAt(Origin + 48);
            Assert.Equal(2, m.Regions.Count);
            Assert.Equal(TimeSpan.FromDays(2.5), m.Regions.First.Value.End);
        }

        [Fact]
        public void ViewerPlacesTheElementsAtTheirTimes()
        {
            AdvancedXemlViewer adv = new AdvancedXemlViewer();
            adv.XemlDoc = MakeDocument();
            XemlViewer viewer = adv.XemlViewer;
            TimeRegionPixelMapper m = viewer.PxMapper;
            List<VisualTimeElement> els = viewer.VisualElements.ToList();

            // The regions must reach past day 3 so that the split's observation point maps inside
            // them.
            Assert.True(m.Regions.Length > TimeSpan.FromDays(3));
            Assert.Equal(Origin + m.MapPoint(op.TimePoint), els.OfType<VisObserverPoint>().Single(v => v.ObservationPoint == op).X);
            Assert.Equal(Origin + m.MapPoint(splitOp.TimePoint), els.OfType<VisObserverPoint>().Single(v => v.ObservationPoint == splitOp).X);
            Assert.Equal(Origin + m.MapPoint(ev.TimePoint), els.OfType<VisEvent>().Single().X);
            VisStory main = els.OfType<VisStory>().Single(v => v.Story.Content == story);
            VisStory branch = els.OfType<VisStory>().Single(v => v.Story.Content == split);
            Assert.Equal(Origin, main.X);
            Assert.Equal(Origin + m.MapPoint(split.TimePoint), branch.X);
            Assert.Equal(branch.X, els.OfType<VisSplitDot>().Single().X);
            Assert.True(branch.Y > main.Y);
        }

        [Fact]
        public void ClickingSelectsStoriesAndObservationPoints()
        {
            TestViewer viewer = new TestViewer();
            viewer.XemlDoc = MakeDocument();
            List<SelectedElementChangedEventArgs> raised = new List<SelectedElementChangedEventArgs>();
            viewer.SelectedElementChanged += (s, e) => raised.Add(e);
            VisStory main = viewer.VisualElements.OfType<VisStory>().First();
            VisSplitDot dot = viewer.VisualElements.OfType<VisSplitDot>().Single();
            VisObserverPoint vop = viewer.VisualElements.OfType<VisObserverPoint>().First();

            viewer.Down(main.X + 20, main.Y + main.Size.Height / 2);
            Assert.True(raised.Last().SelectedStoryChanged);
            Assert.Same(story, ((VisStory)raised.Last().MostTopSelectedElement).Story.Content);
            Assert.True(main.Selected);

            // the split dot selects the split's story
            viewer.Down(dot.X, dot.Y);
            Assert.Same(split, ((VisStory)raised.Last().MostTopSelectedElement).Story.Content);
            Assert.False(main.Selected);

            viewer.Down(vop.X, vop.Y - 3);
            Assert.True(raised.Last().SelectedObservationPointChanged);
            Assert.Same(op, ((VisObserverPoint)raised.Last().MostTopSelectedElement).ObservationPoint);

            // empty space clears the selection
            viewer.Down(2, 2);
            Assert.Null(raised.Last().MostTopSelectedElement);
            // Each of the four clicks raises exactly one event, the clearing click included.
            Assert.Equal(4, raised.Count);
        }

        [Fact]
        public void DraggingAnObservationPointMovesItsTime()
        {
            TestViewer viewer = new TestViewer();
            viewer.XemlDoc = MakeDocument();
            TimeRegionPixelMapper m = viewer.PxMapper;
            VisObserverPoint vop = viewer.VisualElements.OfType<VisObserverPoint>().Single(v => v.ObservationPoint == op);
            float y = vop.Y - 3;
            int px = m.MapPoint(op.TimePoint);

            viewer.Down(vop.X, y);
            viewer.Drag(vop.X + 20, y);
            // By now vop.X has already moved with the drag, so the release causes no further
            // shift.
            viewer.Up(vop.X, y);
            // The new time is read back through the mapper at the moved pixel, so it follows the
            // region's resolution rather than a fixed span.
            Assert.Equal(m.MapPoint(px + 20), op.TimePoint);
            Assert.True(op.TimePoint > TimeSpan.FromDays(1));
            Assert.Equal(Origin + px + 20, vop.X);
        }

        [Fact]
        public void DragStopsAtTheStoryStartAndEscapePutsTheTimeBack()
        {
            TestViewer viewer = new TestViewer();
            viewer.XemlDoc = MakeDocument();
            VisObserverPoint vop = viewer.VisualElements.OfType<VisObserverPoint>().Single(v => v.ObservationPoint == splitOp);
            float y = vop.Y - 3;

            // an observation point of the split cannot go before the split
            viewer.Down(vop.X, y);
            // Time zero lies before the split at day 2, so the point is held at the split's time.
            viewer.Drag(Origin, y);
            Assert.Equal(split.TimePoint, splitOp.TimePoint);

            // Escape during the drag restores the time from before it, and the element's position
            // with it.
            viewer.Key(Keys.Escape);
            Assert.Equal(TimeSpan.FromDays(3), splitOp.TimePoint);
            Assert.Equal(Origin + viewer.PxMapper.MapPoint(TimeSpan.FromDays(3)), vop.X);
        }
    }
}
