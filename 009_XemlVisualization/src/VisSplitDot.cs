namespace Xeml.Visualization
{
    using System;
    using Xeml.Document;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Caldaza.Common;

    /// <summary>
    /// Each story line could split into two different line and each sub-story could be
    /// started interactively by any user. This element is a visual element of type 
    /// VisualTimeElement which holds the title of vertival line. A story split could occur
    /// either by performing a click on the vertical line, or sometimes, by input a text command
    /// to document (boardStory) manager.
    /// </summary>
    public class VisSplitDot : VisualTimeElement
    {
        /// <summary>
        /// Required: the constructor, Time and Selected dereference it without a null check.
        /// </summary>
        VisStory visualStory;

        /// <summary>
        /// Gets or sets a value indicating the start point of a sub-story. Obviously the time
        /// of this element is equal to one of its contained story lines. By setting this property
        /// the corresponding split point in the boardStory manager would be changed also.
        /// </summary>
        public override TimeSpan Time
        {
            // The dot has no time of its own; it reports the time of its visual story.
            get { return this.visualStory.Time; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// the original visual story
        /// </summary>
        public VisStory VisualStory
        {
            get { return visualStory; }
        }

        /// <summary>
        /// Initializes an instance with the givven parammeters
        /// </summary>
        /// <param name="vstory">visual story</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <param name="size">size of the element</param>
        public VisSplitDot(VisStory vstory, float x, float y, SizeF size) {
            visualStory = vstory;
            this.x = x;
            this.y = y;
            // Set through the property after x and y, so the shape is built around the final
            // centre.
            this.Size = size;

            // Only a StorySplit content is watched. For any other content, no document time change
            // reaches XLocationUpdateNeeded from this dot.
            if (visualStory.Story.Content is StorySplit)
                (visualStory.Story.Content as StorySplit).TimePointHasChanged += 
                    new EventHandler<PropertyHasChangedEventArgs<TimeSpan>>(VisSplitDot_TimePointChanged);
                
        }

        /// <summary>
        /// Handles the TimePointHasChanged event 
        /// </summary>
        /// <param name="sender">the initializer of the event (the original XEML element of type StorySplit)</param>
        /// <param name="e">event argument provided in XemlUtilities assebly</param>
        void VisSplitDot_TimePointChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            this.OnXLocationUpdateNeeded(e);
        }

        /// <summary>
        /// The correct way of selection of this element is calling the
        /// visaulStory.Selected property.
        /// </summary>
        /// <param name="sender">the initializer of the event (visual story of the element)</param>
        /// <param name="e">the event argument (empty)</param>
        void visualStory_SelectionChanged(object sender, EventArgs e) {
            selected = visualStory.Selected;
        }

        /// <summary>
        /// Returns the selected state of the original visual story; or sets the
        /// selected state of it.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return this.visualStory.Selected;
            }
            // Selection state lives in the visual story. There is no change check, so every
            // assignment raises Selection or DeSelection, and the base field selected is not
            // updated.
            set
            {
                visualStory.Selected = value;
                if (value)
                    this.OnSelection();
                else
                    this.OnDeSelection();
            }
        }

        /// <summary>
        /// Selects itself if given parameters shows a point inside the element
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <param name="multiSelect">Indicates whether multiple selection is possible</param>
        public override void TrySelect(int x, int y, bool multiSelect)
        {
            // Unlike the base, a miss never deselects in either mode, so this dot changes the
            // story's selection only on a hit.
            if (multiSelect)
            {
                if (this.shape.IsVisible(x, y))
                {
                    Selected = !Selected;
                    this.OnTouched();
                }
            }
            else
            {
                if (this.shape.IsVisible(x, y))
                {
                    Selected = true;
                    this.OnTouched();
                }
            }
        }

        /// <summary>
        /// sets the shape of the element (makes a circle around it)
        /// </summary>
        protected override void SetShape()
        {
            // Centred on (x, y): size 10 by 10 at (50, 30) gives an ellipse in (45, 25, 10, 10).
            float left = x - Size.Width / 2;
            float top = y - Size.Height / 2;
            shape = new GraphicsPath();
            shape.AddEllipse(left, top, size.Width, size.Height);
        }
    }
}
