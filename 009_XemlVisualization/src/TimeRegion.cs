using System;
using System.Collections.Generic;

namespace Xeml.Visualization
{
    /// <summary>
    /// One segment of a timeline held in a TimeRegionList. Its start is the end of the previous
    /// segment, so every position depends on list order.
    /// </summary>
    public class TimeRegion
    {

        TimeSpan _length;
        int _minPerPixel = 60;
        int _logicPxSize = 1;
        long _pxLength;  // physical 
        internal TimeRegionList _collection;
        /// <summary>
        /// Gets the start of the local region (i.e. the end of the time in the previous region in the collection)
        /// </summary>
        public TimeSpan Start
        {
            get
            {
                // Needs this region to be in Collection. Each call walks the list and recomputes
                // the End of every earlier region.
                LinkedListNode<TimeRegion> cnode = Collection.Find(this);
                if (cnode.Previous != null)
                    return cnode.Previous.Value.End;
                else return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// loca end
        /// </summary>
        public TimeSpan End
        {
            get
            {
                return Start + this._length;
            }
        }


        public int MinutesPerPixel
        {
            get
            {
                return _minPerPixel;
            }
            set
            {
                // Clamped to at least one minute per logic pixel, and the event fires only on a
                // real change.
                int newMpP = Math.Max(value, 1);
                int oldMpP = _minPerPixel;
                if (!(_minPerPixel == newMpP))
                {
                    _minPerPixel = newMpP;
                    OnResolutionChanged(oldMpP, newMpP);
                }

            }
        }

        /// <summary>
        /// pixel size of a pixel in the logic level
        /// </summary>
        public int LogicPixelSize
        {
            get
            {
                return _logicPxSize;
            }
            set
            {
                // Clamped to at least one physical pixel per logic pixel. No event fires here.
                _logicPxSize = Math.Max(value, 1);

            }
        }

        public int PxLength
        {
            get
            {
                return EndPx - StartPx;
            }
            set
            {
                int oldres = _minPerPixel;
                // Physical width becomes logic pixels, then minutes per logic pixel with integer
                // division. Example: a 1440 minute region at 720 px with logic size 2 gives 360
                // logic px, so 4 minutes per pixel. Both are clamped to at least 1, and the event
                // fires even when nothing changed.
                int pxLength = Math.Max(value / _logicPxSize, 1);
                this._minPerPixel = Math.Max((int)_length.TotalMinutes / pxLength, 1);
                OnResolutionChanged(oldres, _minPerPixel);
            }
        }
        public TimeRegionList Collection
        {
            get
            {
                return _collection;
            }
            set
            {
                // Leaves the previous list before taking the new one. Assigning the same list
                // keeps the membership.
                if (_collection != null && Collection != value)
                    _collection.Remove(this);
                _collection = value;
            }
        }

        public TimeRegion()
        {
            // By default a region spans one day at 60 minutes per logic pixel and 2 physical
            // pixels per logic pixel. That is 24 logic px or 48 physical px.
            this._length = new TimeSpan(1, 0, 0, 0);
            this._minPerPixel = 60;
            this._logicPxSize = 2; // default value for the logic pixels
        }

        /// <summary>
        /// maps from the physical level to the logic level
        /// </summary>
        public int ToLogicPixel(int physicalPx)
        {
            // Floor division: physical pixel 5 with size 2 is logic pixel 2.
            return (int)Math.Floor((double)physicalPx / this._logicPxSize);
        }

        /// <summary>
        /// from the phisical pixel to the local time scale
        /// Converts the px (screen) position in a time scale range
        /// </summary>
        public TimeSpan Map(int physPixel)
        {
            int pixel = ToLogicPixel(physPixel);
            int myStart = ToLogicPixel(this.StartPx);
            int myEnd = ToLogicPixel(this.EndPx);
            // Both bounds are inclusive, so a pixel on the border between two regions falls in
            // both.
            if (pixel < myStart || pixel > myEnd) // if out of this region
            {
                System.Diagnostics.Debug.WriteLine("TimeRegion: wrong region");
                // A value of -1 tick marks a pixel outside this region.
                return TimeSpan.FromTicks(-1);
            }
            else
            {
                int res = (pixel - myStart) * _minPerPixel;
                int maxMin = res + _minPerPixel;
                // A logic pixel covers _minPerPixel minutes starting at res. The loops choose the
                // roundest minute in that span, trying whole hours first and even minutes last.
                // Example: at 45 minutes per pixel, pixel 1 spans minutes 45 to 89 and returns 60,
                // and pixel 2 spans 90 to 134 and returns 120.
                for (long i = res; i < maxMin; i++)
                    if (i % 60 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 30 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 20 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 15 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 12 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 10 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 5 == 0) return this.Start + TimeSpan.FromMinutes(i);
                for (long i = res; i < maxMin; i++)
                    if (i % 2 == 0) return this.Start + TimeSpan.FromMinutes(i);
                // Reached only at one minute per pixel on an odd minute, since any wider span
                // holds an even minute.
                return this.Start + TimeSpan.FromMinutes(res);
            }
        }

        /// <summary>
        /// from the physical time to the physical screen scale. 
        /// return the PHYSICAL pixel corresponding to the time ts
        /// </summary>
        public int Map(TimeSpan ts)
        {
            // Returns -1 outside the region, with inclusive bounds.
            if (ts < Start || ts > End) return -1;
            
            // Whole minutes from Start are scaled to logic pixels and then to physical pixels.
            // Example: 90 minutes at 60 minutes per pixel and size 2 gives 3 px, plus the previous
            // region's EndPx. Decimal keeps the fraction until the final truncation.
            decimal offset = (decimal)(
                (int)Math.Floor(ts.TotalMinutes) - (int)Math.Floor(this.Start.TotalMinutes)
                );
            offset /= _minPerPixel;
            offset *= _logicPxSize;
            if (Collection != null)
            {
                // The previous region's EndPx recurses through all earlier regions.
                LinkedListNode<TimeRegion> cnode = Collection.Find(this).Previous;
                if (cnode != null)
                    offset += cnode.Value.EndPx;
            }
            return (int)offset;
        }

        /// <summary>
        /// physical start 
        /// </summary>
        public int StartPx
        {
            get
            {
                if (_collection != null)
                {
                    // StartPx and EndPx are -1 while the region belongs to no list.
                    return this.Map(this.Start);
                }
                return -1;
            }
        }

        /// <summary>
        /// physical end
        /// </summary>
        public int EndPx
        {
            get
            {
                if (_collection != null)
                {
                    return this.Map(this.End);
                }
                else return -1;
            }
        }

        public int ZoomFactor
        {
            get
            {
                // Gives 100 at 60 minutes per pixel. Integer division makes 30 give 200 and 45
                // give 100.
                checked
                {
                    return (60 / this._minPerPixel) * 100;
                }
            }
        }

        public event EventHandler<ResolutionEventArgs> ResolutionChanged;
        public event EventHandler<Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>> LengthHasChanged;

        #region proprietes

        /// <summary>
        /// Length
        /// </summary>
        public TimeSpan Length
        {
            get
            {
                return _length;
            }
            set
            {
                // Setting the same value or a length under one minute does nothing and fires no
                // event.
                if (_length != value && value.TotalMinutes>=1)
                {
                    TimeSpan old = _length;
                    _length = value;
                    OnLengthHasChanged(old);

                }


            }
        }
        #endregion

        #region eventi
        protected virtual void OnResolutionChanged(long oldRes, long newRes)
        {
            if (ResolutionChanged!=null)
                ResolutionChanged(this, new ResolutionEventArgs(oldRes,newRes));
        }
        private void OnLengthHasChanged(TimeSpan old)
        {

            if (LengthHasChanged != null)
                LengthHasChanged(this, new Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>(old, this._length));
        }
        #endregion

    }
}
