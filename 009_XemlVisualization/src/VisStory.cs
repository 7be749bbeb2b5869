namespace Xeml.Visualization
{
    using System;
    using System.Drawing;
    using Xeml.Document;
    using Caldaza.Common;
    using Caldaza.Common.Collections;
    using Caldaza.Common.Graphic;

    /// <summary>
    /// Visual element for a story line of the story board: a bar that starts at the time the
    /// story starts (zero for a story, the time point for a story split) and runs to the end of
    /// the timeline. (x, y) is the top-left corner of the bar, Size its width and height.
    /// </summary>
    public class VisStory : VisualTimeElement
    {
        /// <summary>
        /// The story board node of the story
        /// </summary>
        TreeNode<StoryBase> story;

        /// <summary>
        /// Gets the story board node of the story this element represents
        /// </summary>
        public TreeNode<StoryBase> Story
        {
            get { return story; }
        }

        /// <summary>
        /// The start time of the story. Setting it moves the time point of a story split; a story
        /// always starts at zero.
        /// </summary>
        public override TimeSpan Time
        {
            get
            {
                StorySplit split = story.Content as StorySplit;
                return split != null ? split.TimePoint : TimeSpan.Zero;
            }
            set
            {
                StorySplit split = story.Content as StorySplit;
                if (split == null)
                    throw new Exception("A story always starts at zero.");
                split.TimePoint = value;
            }
        }

        /// <summary>
        /// Initializes an instance with the given parameters
        /// </summary>
        /// <param name="story">the story board node of the story</param>
        /// <param name="x">x coordinate of the start of the bar</param>
        /// <param name="y">y coordinate of the top of the bar</param>
        /// <param name="size">width and height of the bar</param>
        public VisStory(TreeNode<StoryBase> story, float x, float y, SizeF size)
        {
            this.story = story;
            this.x = x;
            this.y = y;
            this.Size = size;
            // A split that moves moves the start of its bar.
            if (story.Content is StorySplit)
                (story.Content as StorySplit).TimePointHasChanged += VisStory_TimePointChanged;
        }

        void VisStory_TimePointChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            this.OnXLocationUpdateNeeded(e);
        }

        /// <summary>
        /// sets the shape of the element (a bar with round ends)
        /// </summary>
        protected override void SetShape()
        {
            shape = GraphicEffect.RoundRect(x, y, size.Width, size.Height, size.Height / 2);
        }
    }
}
