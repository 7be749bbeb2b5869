namespace Xeml.Visualization
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Caldaza.Common;

    /// <summary>
    /// A VisualTimeElement is the base class for those visual elements which
    /// are on timeline of document: i.e. an event, a switch point, etc.
    /// </summary>
    public abstract class VisualTimeElement
    {
        /// <summary>
        /// Retrieves the interanl shape of the element
        /// </summary>
        protected GraphicsPath shape;

        /// <summary>
        /// x coordinate
        /// </summary>
        protected float x;

        /// <summary>
        /// y coordinate
        /// </summary>
        protected float y;

        /// <summary>
        /// The element is highlighted or not. theses kind of elements could be
        /// seen as a highlighted element by giving the curser of the mouse on them.
        /// </summary>
        protected bool isHighLighted;

        /// <summary>
        /// Indicates whether the elements is selected or not. The selectable
        /// elements could be selected by clicking on them. Then after selection of
        /// each element, some properties relevant to the element could be set 
        /// through property's grid. The Output screen (if any) also provides the
        /// ability to edit the value of selected fluent.
        /// </summary>
        protected bool selected;

        /// <summary>
        /// The size of an element
        /// </summary>
        protected SizeF size;

        /// <summary>
        /// Each of the visual elements has a corresponding document instance (Event,
        /// FluentSwitchPoint, etc). 
        /// <para>Time is the time of the document object it represent.</para>
        /// <para><b>NOTE:</b> the time of the document object can be changed either
        /// programmatically or through property's grid of the relevant visual element.</para>
        /// </summary>
        public abstract TimeSpan Time { get; set; }

        /// <summary>
        /// The value passed to this method should be in the range of zero and width of
        /// the client area of the timeline.
        /// <para>This value is the x value of the location of the element latest time</para>
        /// </summary>
        public float X
        {
            get { return x; }
            set { 
                // Assigning the current value does nothing, so shape is rebuilt only when x really
                // changes. Derived constructors write the x and y fields directly, which never
                // builds a shape; only their final Size assignment does.
                if (x != value)
                {
                    x = value;
                    SetShape();
                }
            }
        }

        /// <summary>
        /// the y value of the latest time on which the element presented (the y value
        /// of the location of the element)
        /// </summary>
        public float Y
        {
            get { return y; }
            set { 
                if (y != value)
                {
                    y = value;
                    SetShape();
                }
            }
        }

        /// <summary>
        /// Holds the size of the element. By setting this property the size of the
        /// internal graphics path (shape) would be updated automatically.
        /// </summary>
        public SizeF Size
        {
            get { return size; }
            set
            {
                // Until one of X, Y or Size is set to a value different from the current one,
                // SetShape never runs and shape stays null. Shape, Bounds, TrySelect and
                // TryHighLight need that to have happened. Setting SizeF.Empty on a new element
                // does not build a shape.
                if (size != value)
                {
                    size = value;
                    SetShape();
                }
            }
        }

        /// <summary>
        /// Provides access to the internal visual representation of the element
        /// as a graphics path
        /// </summary>
        public GraphicsPath Shape
        {
            get { return shape; }
        }

        /// <summary>
        /// The rectangle which bounds the internal shape of the element
        /// </summary>
        public RectangleF BoundsF
        {
            // Computed from the path on every call, so it always matches the latest SetShape.
            get { return shape.GetBounds(); }
        }

        /// <summary>
        /// The integer representation of BoundF
        /// </summary>
        public Rectangle Bounds
        {
            // X, Y, Width and Height are each rounded separately: BoundsF (10.4, 5.7, 16.2, 19.8)
            // gives (10, 6, 16, 20).
            get { return Rectangle.Round(this.BoundsF); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element is in hightlight state.
        /// </summary>
        public bool IsHighLighted
        {
            get { return isHighLighted; }
            set
            {
                // HighLightChanged fires only on a real transition. Calling TryHighLight on every
                // mouse move therefore raises one event when the pointer enters and one when it
                // leaves.
                if (isHighLighted != value)
                {
                    isHighLighted = value;
                    this.OnHighLightChanged();
                }
            }
        }

        /// <summary>
        /// This property indicates whether the instance has been selected or not.
        /// </summary>
        public virtual bool Selected
        {
            get { return selected; }
            set
            {
                // Same transition rule: setting the current value raises neither Selection nor
                // DeSelection.
                if (selected != value)
                {
                    selected = value;
                    if (selected)
                        this.OnSelection();
                    else
                        this.OnDeSelection();
                }
            }
        }

        /// <summary>
        /// This event will be fired whenever this instance will be selected.
        /// Only selectable elements are able to fire this event. i.e a story line
        /// is a selectable element whereas a switch point is not. 
        /// </summary>
        public event EventHandler Selection;
        
        /// <summary>
        /// This event will be fired whenever this instance will be de-selected
        /// Only selectable elements are able to fire this event. i.e a story line
        /// is a selectable element whereas a switch point is not. 
        /// </summary>
        public event EventHandler DeSelection;
        
        /// <summary>
        /// A highlighted element is a visually prominent element indecating that
        /// the point around the element is a visually sensitive region. In reality
        /// A point in terms of a mouse's curser movement could be on the element
        /// but with a little bit risk to be believed that the point is on the element.
        /// If a point of mouse's curser click happen in a highlighted area, then we can
        /// be sure that this point is on the element
        /// </summary>
        public event EventHandler HighLightChanged;

        /// <summary>
        /// Specifies the element ('this') has touched. i.e. clicked by mouse, being
        /// under the mouse's curser while curser moves on it, pressed by key board.
        /// </summary>
        public event EventHandler Touched;

        /// <summary>
        /// In response to a resolution change or similar or because
        /// the user edits the defining element, an element might change its timing. In this
        /// case, this event need will be fired.
        /// </summary>
        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> XLocationUpdateNeeded;

        /// <summary>
        /// This event will be launched while the x value of the element gets changed
        /// </summary>
        /// <param name="timeEventArgs"></param>
        protected virtual void OnXLocationUpdateNeeded(PropertyHasChangedEventArgs<TimeSpan> timeEventArgs)
        {
            // The arguments are passed on unchanged, so handlers get the old and new TimeSpan of
            // the document object, not an x value. Nothing here converts time to x.
            if (XLocationUpdateNeeded != null)
                XLocationUpdateNeeded(this, timeEventArgs);
        }

        /// <summary>
        /// This event will be launched while the IsHighLight property of the element gets changed
        /// </summary>
        protected virtual void OnHighLightChanged()
        {
            if (HighLightChanged != null)
                HighLightChanged(this, new EventArgs());
        }
        
        /// <summary>
        /// This event will be launched upon the selection of the element
        /// </summary>
        protected virtual void OnSelection()
        {
            if (Selection != null)
                Selection(this, new EventArgs());
        }

        /// <summary>
        /// This event will be launched upon the de-selection of the element
        /// </summary>
        protected virtual void OnDeSelection()
        {
            if (DeSelection != null)
                DeSelection(this, new EventArgs());
        }

        /// <summary>
        /// This event will be launched upon touching the element
        /// </summary>
        protected virtual void OnTouched()
        {
            if (Touched != null)
                Touched(this, new EventArgs());
        }

        /// <summary>
        /// The layout will be set automatically in response to any changes in x, y or
        /// size properties.
        /// </summary>
        protected abstract void SetShape();

        /// <summary>
        /// This method try to select the element if a clicked point by the
        /// mouse is inside the shape of the element. if input parameter
        /// multiSelect is set to be false the other selectable items will
        /// be de-selected.
        /// </summary>
        /// <param name="x">X coordinate of the point</param>
        /// <param name="y">y coordinate of the point</param>
        /// <param name="multiSelect">specifies multiple selection possibility.</param>
        public virtual void TrySelect(int x, int y, bool multiSelect) {
            // With multiSelect, a hit toggles this element and a miss leaves it as it is, so other
            // selections survive. A second hit deselects it.
            if (multiSelect)
            {
                if (this.shape.IsVisible(x, y))
                {
                    Selected = !Selected;
                    // Raised only for hits, and after Selected has changed, so handlers already
                    // see the new state.
                    this.OnTouched();
                }
            }
            else
            {
                // Without multiSelect, a hit always selects and a miss always deselects. Calling
                // this on every element for one click leaves only the hit ones selected.
                if (this.shape.IsVisible(x, y))
                {
                    Selected = true;
                    this.OnTouched();
                }
                else
                    Selected = false;
            }
        }

        /// <summary>
        /// This method toggles the Highlight propery of the item. If the shape
        /// of the elements contains the point presented by the input parameters
        /// of this method, the state of the element becomes highlighted. other
        /// wise, it will be in normal state (not highlighted)
        /// </summary>
        /// <param name="x">X coordinate of the point</param>
        /// <param name="y">y coordinate of the point</param>
        public void TryHighLight(int x, int y) {
            // GraphicsPath.IsVisible tests the filled region of the path, not just its outline.
            // IsHighLighted is assigned on every call, and its setter filters out repeats.
            if (this.shape.IsVisible(x, y))
                IsHighLighted = true;
            else
                IsHighLighted = false;
        }
    }
}
