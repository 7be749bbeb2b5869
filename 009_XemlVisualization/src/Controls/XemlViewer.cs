using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Caldaza.Common;
using Caldaza.Common.Collections;
using Caldaza.Common.Graphic;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace Xeml.Visualization.Controls
{
    /// <summary>
    /// Draws the story board of a XEML document: one row per story (stories first, each followed by
    /// its splits), each row a bar from the story's start to the end of the timeline, with the
    /// observation points above it, the events below it, the parameter switch points on it and a
    /// dot where a split leaves its parent. Times are turned into pixels by PxMapper, which the
    /// time scale below shares. A click selects an element (SelectedElementChanged); dragging an
    /// observation point, an event or a split dot moves its time through a TimeEditor; Escape during
    /// the drag puts the time back.
    /// </summary>
    public class XemlViewer : UserControl
    {
        /// <summary>
        /// Space between the row headers and time zero, as the Slider and TimeEditor expect it.
        /// </summary>
        const int XOffset = 10;
        const int TopMargin = 5;

        private IDocument xemlDoc;
        private DrawAreaStyle drawAreaStyle;
        private bool hasFocus;
        private int storyAreaHeight = 60;
        private int rowHeaderWidth = 50;
        private int rowCount;
        private TimeRegionPixelMapper pxMapper;
        private List<VisualTimeElement> elements = new List<VisualTimeElement>();
        private Dictionary<TreeNode<StoryBase>, VisStory> visStories = new Dictionary<TreeNode<StoryBase>, VisStory>();
        private Dictionary<VisualTimeElement, VisStory> owners = new Dictionary<VisualTimeElement, VisStory>();
        private List<StoryBase> watchedStories = new List<StoryBase>();
        private VisualTimeElement selectedElement;
        private VisualTimeElement draggedElement;
        private TimeEditor timeEditor;

        public XemlViewer()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            pxMapper = new TimeRegionPixelMapper();
            pxMapper.SplittingChanged += OnMapperChanged;
            pxMapper.LengthChanged += OnMapperChanged;
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the document shown. Null shows nothing.
        /// </summary>
        public IDocument XemlDoc
        {
            get { return xemlDoc; }
            set
            {
                EndDrag();
                if (xemlDoc != null)
                {
                    xemlDoc.StoryBoard.NodeAdded -= OnStoryBoardChanged;
                    xemlDoc.StoryBoard.NodeRemoved -= OnStoryBoardChanged;
                }
                xemlDoc = value;
                if (xemlDoc != null)
                {
                    xemlDoc.StoryBoard.NodeAdded += OnStoryBoardChanged;
                    xemlDoc.StoryBoard.NodeRemoved += OnStoryBoardChanged;
                }
                SetupMapper();
                BuildElements();
            }
        }

        /// <summary>
        /// Gets the time to pixel mapping of the timeline; give it to the time scale that goes
        /// with this viewer.
        /// </summary>
        [Browsable(false)]
        public TimeRegionPixelMapper PxMapper
        {
            get { return pxMapper; }
        }

        /// <summary>
        /// Gets the drawn elements, row by row: each story, its split dot, switch points, events
        /// and observation points.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<VisualTimeElement> VisualElements
        {
            get { return elements; }
        }

        public DrawAreaStyle DrawAreaStyle
        {
            get { return drawAreaStyle; }
            set
            {
                drawAreaStyle = value;
                BackgroundImage = BackgroundOf(value);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the viewer has the input focus; it then draws a focus frame.
        /// </summary>
        public bool HasFocus
        {
            get { return hasFocus; }
            set
            {
                hasFocus = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Height of the row of one story in pixels.
        /// </summary>
        public int StoryAreaHeight
        {
            get { return storyAreaHeight; }
            set
            {
                storyAreaHeight = value;
                BuildElements();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised when the selected element changes; MostTopSelectedElement is null when the
        /// selection is cleared.
        /// </summary>
        public event EventHandler<SelectedElementChangedEventArgs> SelectedElementChanged;
        protected virtual void OnSelectedElementChanged(SelectedElementChangedEventArgs e)
        {
            if (SelectedElementChanged != null)
                SelectedElementChanged(this, e);
        }
        #endregion

        #region Styles
        /// <summary>
        /// The background picture of a draw area style
        /// </summary>
        internal static Image BackgroundOf(DrawAreaStyle style)
        {
            switch (style)
            {
                case DrawAreaStyle.BlueMetal: return BackgroundRes.BlueMetal_BrimeTec;
                case DrawAreaStyle.SilverMetal: return BackgroundRes.SilverMetal_BrimeTec;
                default: return BackgroundRes.GreenMetal_BrimeTec;
            }
        }

        /// <summary>
        /// The colour shapes are drawn in with a draw area style
        /// </summary>
        internal static Color ColorOf(DrawAreaStyle style)
        {
            switch (style)
            {
                case DrawAreaStyle.BlueMetal: return Color.SteelBlue;
                case DrawAreaStyle.SilverMetal: return Color.DimGray;
                default: return Color.SeaGreen;
            }
        }
        #endregion

        #region Layout
        private int TimeOrigin
        {
            get { return rowHeaderWidth + XOffset; }
        }

        /// <summary>
        /// Width of a mapper's timeline in pixels: the end of its last region, 0 without regions.
        /// The time scale uses it too.
        /// </summary>
        internal static int TimelineWidthOf(TimeRegionPixelMapper mapper)
        {
            return mapper.Regions.Count > 0 ? mapper.Regions.Last.Value.EndPx : 0;
        }

        /// <summary>
        /// x of a time point; times outside the timeline are put at its ends.
        /// </summary>
        private float XOf(TimeSpan t)
        {
            int px = pxMapper.MapPoint(t);
            if (px < 0)
                px = t <= TimeSpan.Zero ? 0 : TimelineWidthOf(pxMapper);
            return TimeOrigin + px;
        }

        /// <summary>
        /// The timeline runs from zero past the latest time of the document, in whole days, or to
        /// the end of its observation time if that is later.
        /// </summary>
        private TimeSpan DocumentLength()
        {
            TimeSpan latest = TimeSpan.Zero;
            foreach (TreeNode<StoryBase> node in xemlDoc.StoryBoard)
            {
                StorySplit split = node.Content as StorySplit;
                if (split != null && split.TimePoint > latest) latest = split.TimePoint;
                foreach (ObservationPoint op in node.Content.ObservationPoints)
                    if (op.TimePoint > latest) latest = op.TimePoint;
                foreach (Event ev in node.Content.Events)
                    if (ev.TimePoint > latest) latest = ev.TimePoint;
            }
            TimeSpan length = TimeSpan.FromDays(Math.Floor(latest.TotalDays) + 1);
            XemlDocument doc = xemlDoc as XemlDocument;
            if (doc != null && doc.ObservationTime > length) length = doc.ObservationTime;
            return length;
        }

        /// <summary>
        /// One region over the length of the document that at first fits the width of the viewer.
        /// </summary>
        private void SetupMapper()
        {
            pxMapper.Clear();
            if (xemlDoc == null) return;
            TimeSpan length = DocumentLength();
            int width = Math.Max(ClientSize.Width - TimeOrigin - XOffset, 100);
            pxMapper.StandardResolution = Math.Max(1, (int)Math.Ceiling(length.TotalMinutes / width));
            pxMapper.SplitRegion(length);
        }

        /// <summary>
        /// Creates the visual elements of all stories, keeping the selection.
        /// </summary>
        private void BuildElements()
        {
            object selectedContent = ContentOf(selectedElement);
            foreach (VisualTimeElement el in elements)
                el.XLocationUpdateNeeded -= OnElementTimeChanged;
            foreach (StoryBase st in watchedStories)
                st.PropertyChanged -= OnStoryChanged;
            elements.Clear();
            visStories.Clear();
            owners.Clear();
            watchedStories.Clear();
            selectedElement = null;
            rowCount = 0;
            if (xemlDoc != null)
                AddRows(xemlDoc.StoryBoard.VirtualRoot);
            foreach (VisualTimeElement el in elements)
            {
                el.XLocationUpdateNeeded += OnElementTimeChanged;
                if (selectedContent != null && selectedContent == ContentOf(el) && !(el is VisSplitDot))
                {
                    el.Selected = true;
                    selectedElement = el;
                }
            }
            // the selected element is gone
            if (selectedContent != null && selectedElement == null)
                OnSelectedElementChanged(new SelectedElementChangedEventArgs(null, false, false, false, false));
            UpdateScrollSize();
            Invalidate();
        }

        private void AddRows(TreeNode<StoryBase> parent)
        {
            foreach (TreeNode<StoryBase> node in parent.SubNodes(false))
            {
                StoryBase story = node.Content;
                story.PropertyChanged += OnStoryChanged;
                watchedStories.Add(story);

                float top = TopMargin + rowCount * storyAreaHeight;
                float barHeight = storyAreaHeight / 5f;
                float barTop = top + 2 * barHeight;
                rowCount++;

                VisStory vs = new VisStory(node, 0, barTop, new SizeF(1, barHeight));
                visStories.Add(node, vs);
                elements.Add(vs);
                PlaceElement(vs);
                VisStory parentStory;
                if (story is StorySplit && visStories.TryGetValue(parent, out parentStory))
                    AddOwned(new VisSplitDot(vs, vs.X, barTop + barHeight / 2, new SizeF(barHeight, barHeight)), parentStory);

                // values of all parameters, gathered by the time they take effect
                SortedDictionary<TimeSpan, List<DynamicValueBase>> switches = new SortedDictionary<TimeSpan, List<DynamicValueBase>>();
                SortedDictionary<TimeSpan, List<string>> names = new SortedDictionary<TimeSpan, List<string>>();
                foreach (Term t in story.Variables)
                {
                    DynamicTerm dt = t as DynamicTerm;
                    if (dt == null) continue;
                    foreach (DynamicValueBase dv in dt.Values)
                    {
                        if (!switches.ContainsKey(dv.Time))
                        {
                            switches.Add(dv.Time, new List<DynamicValueBase>());
                            names.Add(dv.Time, new List<string>());
                        }
                        switches[dv.Time].Add(dv);
                        if (!names[dv.Time].Contains(dt.Name)) names[dv.Time].Add(dt.Name);
                    }
                }
                foreach (KeyValuePair<TimeSpan, List<DynamicValueBase>> sw in switches)
                {
                    VisSwitchDot dot = new VisSwitchDot(sw.Value.ToArray(), XOf(sw.Key), barTop + barHeight, new SizeF(barHeight, barHeight));
                    dot.ChangedVariables = string.Join(" ", names[sw.Key].ToArray());
                    elements.Add(dot);
                }
                foreach (Event ev in story.Events)
                    AddOwned(new VisEvent(ev, XOf(ev.TimePoint), barTop + barHeight + 20, new SizeF(16, 20)), vs);
                foreach (ObservationPoint op in story.ObservationPoints)
                    AddOwned(new VisObserverPoint(op, XOf(op.TimePoint), barTop, new SizeF(10, 10)), vs);

                AddRows(node);
            }
        }

        /// <summary>
        /// Adds an element whose time may not go before the start of the given story.
        /// </summary>
        private void AddOwned(VisualTimeElement el, VisStory owner)
        {
            elements.Add(el);
            owners.Add(el, owner);
        }

        /// <summary>
        /// Puts an element at the x of its time; a story bar reaches to the end of the timeline.
        /// </summary>
        private void PlaceElement(VisualTimeElement el)
        {
            float x = XOf(el.Time);
            VisStory vs = el as VisStory;
            if (vs != null)
                vs.Size = new SizeF(Math.Max(TimeOrigin + TimelineWidthOf(pxMapper) - x, 1), vs.Size.Height);
            el.X = x;
        }

        private void Relayout()
        {
            foreach (VisualTimeElement el in elements)
                PlaceElement(el);
            UpdateScrollSize();
            Invalidate();
        }

        private void UpdateScrollSize()
        {
            AutoScrollMinSize = new Size(TimeOrigin + TimelineWidthOf(pxMapper) + XOffset, TopMargin + rowCount * storyAreaHeight);
        }

        private static object ContentOf(VisualTimeElement el)
        {
            if (el is VisStory) return ((VisStory)el).Story;
            if (el is VisSplitDot) return ((VisSplitDot)el).VisualStory.Story;
            if (el is VisObserverPoint) return ((VisObserverPoint)el).ObservationPoint;
            if (el is VisEvent) return ((VisEvent)el).Event;
            if (el is VisSwitchDot) return ((VisSwitchDot)el).Values[0];
            return null;
        }
        #endregion

        #region Document and mapper changes
        private void OnStoryBoardChanged(object sender, NodeEventArgs<StoryBase> e)
        {
            Rebuild();
        }

        private void OnStoryChanged(object sender, PropertyChangedEventArgs e)
        {
            // collections of the story changed: new elements; the label: only a new picture
            if (e.PropertyName == "Label") Invalidate();
            else if (draggedElement == null) Rebuild();
        }

        /// <summary>
        /// New elements after a change of the document; the timeline grows when they need it.
        /// </summary>
        private void Rebuild()
        {
            if (DocumentLength() > pxMapper.Regions.Length) SetupMapper();
            BuildElements();
        }

        private void OnElementTimeChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            PlaceElement((VisualTimeElement)sender);
            Invalidate();
        }

        private void OnMapperChanged(object sender, EventArgs e)
        {
            Relayout();
        }
        #endregion

        #region Selection and dragging
        /// <summary>
        /// The top-most element under the point, in drawing coordinates.
        /// </summary>
        private VisualTimeElement HitTest(int x, int y)
        {
            for (int i = elements.Count - 1; i >= 0; i--)
            {
                if (elements[i].Shape != null && elements[i].Shape.IsVisible(x, y))
                    return elements[i];
            }
            return null;
        }

        /// <summary>
        /// Selects the element hit at the point (a split dot selects its story) and deselects the
        /// others.
        /// </summary>
        private void SelectAt(VisualTimeElement hit, int x, int y)
        {
            VisualTimeElement top = hit is VisSplitDot ? ((VisSplitDot)hit).VisualStory : hit;
            foreach (VisualTimeElement el in elements)
            {
                if (el != top && !(el is VisSplitDot)) el.Selected = false;
            }
            if (hit != null) hit.TrySelect(x, y, false);
            if (top != selectedElement)
            {
                selectedElement = top;
                OnSelectedElementChanged(new SelectedElementChangedEventArgs(top,
                    top is VisStory, top is VisObserverPoint, top is VisEvent, top is VisSwitchDot));
            }
            Invalidate();
        }

        /// <summary>
        /// Starts moving the time of an observation point, an event or a split. Elements of a
        /// story stay after the story's start, a split after its parent's start.
        /// </summary>
        private void StartDrag(VisualTimeElement hit)
        {
            ITimeObject timeObject = null;
            VisualTimeElement dragged = hit;
            if (hit is VisObserverPoint)
                timeObject = ((VisObserverPoint)hit).ObservationPoint;
            else if (hit is VisEvent)
                timeObject = ((VisEvent)hit).Event;
            else if (hit is VisSplitDot)
            {
                dragged = ((VisSplitDot)hit).VisualStory;
                timeObject = (StorySplit)((VisStory)dragged).Story.Content;
            }
            if (timeObject == null) return;

            TimeSpan min = owners[hit].Time;
            draggedElement = dragged;
            timeEditor = new TimeEditor(dragged.Time, pxMapper, min, pxMapper.Regions.Length, timeObject);
            timeEditor.XOffset = TimeOrigin;
            timeEditor.Height = TopMargin + rowCount * storyAreaHeight;
            timeEditor.TimeChanged += OnTimeEditorTimeChanged;
        }

        private void OnTimeEditorTimeChanged(object sender, EventArgs e)
        {
            // the document object takes the new time; its element follows by XLocationUpdateNeeded
            draggedElement.Time = timeEditor.CurrentTime;
            Invalidate();
        }

        private void EndDrag()
        {
            if (timeEditor == null) return;
            timeEditor.AcceptChange();
            timeEditor.TimeChanged -= OnTimeEditorTimeChanged;
            timeEditor.Detach();
            timeEditor = null;
            draggedElement = null;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left) return;
            int x = e.X - AutoScrollPosition.X;
            int y = e.Y - AutoScrollPosition.Y;
            VisualTimeElement hit = HitTest(x, y);
            SelectAt(hit, x, y);
            if (hit != null) StartDrag(hit);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int x = e.X - AutoScrollPosition.X;
            int y = e.Y - AutoScrollPosition.Y;
            if (timeEditor != null && e.Button == MouseButtons.Left)
            {
                timeEditor.X = x - TimeOrigin;
                return;
            }
            bool changed = false;
            foreach (VisualTimeElement el in elements)
            {
                bool was = el.IsHighLighted;
                el.TryHighLight(x, y);
                changed |= was != el.IsHighLighted;
            }
            if (changed) Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            EndDrag();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Escape || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Escape during a drag puts the time back where the drag started.
            if (e.KeyCode == Keys.Escape && timeEditor != null)
            {
                draggedElement.Time = timeEditor.OriginalTime;
                EndDrag();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            HasFocus = true;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            HasFocus = false;
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            Color color = ColorOf(drawAreaStyle);
            int height = TopMargin + rowCount * storyAreaHeight;

            using (Pen grid = new Pen(Color.FromArgb(50, color)))
            {
                foreach (int px in pxMapper.DaySteps)
                    g.DrawLine(grid, TimeOrigin + px, 0, TimeOrigin + px, height);
            }
            using (Pen connector = new Pen(color, 2))
            using (Brush fill = new SolidBrush(Color.FromArgb(160, color)))
            using (Brush selectedFill = new SolidBrush(ControlPaint.Dark(color)))
            {
                foreach (VisualTimeElement el in elements)
                {
                    VisStory vs = el as VisStory;
                    if (vs != null)
                    {
                        VisStory parent;
                        if (vs.Story.Parent != null && visStories.TryGetValue(vs.Story.Parent, out parent))
                            g.DrawLine(connector, vs.X, parent.Y + parent.Size.Height / 2, vs.X, vs.Y + vs.Size.Height / 2);
                        g.DrawString(vs.Story.Content.Label, Font, Brushes.Black, vs.X + 4, vs.Y - 2 * vs.Size.Height);
                    }
                    if (el.IsHighLighted)
                        GraphicEffect.DrawHighLightedBackground(g, el.Shape, Color.White, color);
                    else
                        g.FillPath(ElementBrush(el, fill, selectedFill), el.Shape);
                    g.DrawPath(el.Selected ? Pens.Red : Pens.Black, el.Shape);
                }
            }
            if (timeEditor != null)
            {
                g.DrawPath(Pens.Red, timeEditor.Shape);
                g.DrawString(timeEditor.CurrentTime.ToString(), Font, Brushes.Red, TimeOrigin + timeEditor.X + 2, 0);
            }
            g.ResetTransform();
            if (hasFocus)
                ControlPaint.DrawFocusRectangle(g, ClientRectangle);
        }

        private static Brush ElementBrush(VisualTimeElement el, Brush fill, Brush selectedFill)
        {
            if (el.Selected) return selectedFill;
            if (el is VisObserverPoint) return Brushes.RoyalBlue;
            if (el is VisEvent) return Brushes.Orange;
            if (el is VisSwitchDot) return Brushes.Gold;
            return fill;
        }
        #endregion
    }
}
