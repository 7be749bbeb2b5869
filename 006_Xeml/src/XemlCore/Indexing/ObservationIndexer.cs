/*
 * Hands out 16-bit observation ids for one document through a single shared instance: Init sets
 * the counter to the highest observation id in the document's storyboard, and each NextId
 * increments and returns it.
 */
using System;
using System.Linq;
using System.Threading;
using Xeml.Document;
using Xeml.Document.Contracts;

namespace XemlCore.Indexing
{
    public sealed class ObservationIndexer
    {
        private static readonly ObservationIndexer instance;

        static ObservationIndexer()
        {
            instance = new ObservationIndexer();
        }

        IDocument doc;

        /// <summary>
        /// Starts at Int16.MinValue (-32768), so before Init, or for a document without
        /// observations, the first NextId returns -32767.
        /// </summary>
        private int _count = Int16.MinValue;

        private ObservationIndexer() { }


        public static ObservationIndexer Instance
        {
            get
            {
                return instance;
            }
        }


        public void Init(IDocument doc)
        {
            // Calling Init again with the same document keeps the counter, so ids already issued
            // are not handed out again.
            if (this.doc != doc)
            {
                this.doc = doc;
                Interlocked.Exchange(ref _count, FindCurrentIndex());
            }
        }

        /// <summary>
        /// returns the next unused id within the story context.
        /// </summary>
        public Int16 NextId()
        {
            // Once the counter passes 32767, Convert.ToInt16 throws an OverflowException.
            return Convert.ToInt16(Interlocked.Increment(ref _count));
        }


        private int FindCurrentIndex()
        {
            int count = Int16.MinValue;
            foreach (var n in doc.StoryBoard.VirtualRoot.SubNodes(true))
            {
                foreach (Observation o in n.Content.ObservationPoints.SelectMany(x => x.Observations))
                {
                    count = Math.Max(o.Id, count);
                }
            }

            return count;
        }
    }
}
