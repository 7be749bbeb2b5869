using System;
using System.Collections.Generic;
using System.Linq;
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The stories of a document as a tree: stories are roots, splits hang below the story
    /// (or split) they branch from. A story added to the board gets the board as its StoryBoard.
    /// </summary>
    public class StoryBoard : Tree<StoryBase>
    {
        public StoryBoard()
        {
            this.NodeAdded += delegate(object sender, NodeEventArgs<StoryBase> e)
            {
                e.AddedNode.Content.StoryBoard = this;
            };
            this.NodeRemoved += delegate(object sender, NodeEventArgs<StoryBase> e)
            {
                e.AddedNode.Content.StoryBoard = null;
            };
        }

        /// <summary>
        /// The times from the given time on at which a split begins or a value of a variable
        /// of any story takes effect, each once and in ascending order.
        /// </summary>
        public IEnumerable<TimeSpan> TimePointsOfAltering(TimeSpan from)
        {
            SortedSet<TimeSpan> times = new SortedSet<TimeSpan>();
            foreach (TreeNode<StoryBase> node in this)
            {
                StorySplit split = node.Content as StorySplit;
                if (split != null)
                    times.Add(split.TimePoint);
                foreach (DynamicTerm term in node.Content.Variables.OfType<DynamicTerm>())
                {
                    foreach (DynamicValueBase v in term.Values)
                        times.Add(v.Time);
                }
            }
            return times.Where(t => t >= from).ToList();
        }
    }
}
