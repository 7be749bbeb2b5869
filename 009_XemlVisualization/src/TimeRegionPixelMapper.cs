using System;
using System.Collections.Generic;
using Caldaza.Common;
using System.Diagnostics;

namespace Xeml.Visualization
{
    /// <summary>
    /// Used to keep a time-pixel mapping regions
    /// </summary>
    public class TimeRegionPixelMapper
    {
        private TimeRegionList regions;
        private Dictionary<int, TimeSpan> logTable;

        private int _standardResolution = 60;

        public int StandardResolution
        {
            get { return _standardResolution; }
            set { _standardResolution = value; }
        }
        private int _logicPxSize;

        public int LogicPxSize
        {
            get { return _logicPxSize; }
            set
            {
                if (value != _logicPxSize)
                {
                    int oldSize = _logicPxSize;
                    // Clamped to at least 1 so LogicPixelAddressOf never divides by zero.
                    _logicPxSize = Math.Max(1, value);
                    // The resolution is scaled by the new size over the old one, so it stays the
                    // resolution at size 1 times the size: from 60, setting 2 and then 3 gives 180.
                    _standardResolution = _standardResolution * _logicPxSize / oldSize;
                    foreach (var region in regions)
                    {
                        region.LogicPixelSize = _logicPxSize;
                        region.MinutesPerPixel = _standardResolution;
                    }
                }
            }
        }


        /// <summary>
        /// Gets the offsets of weekseparators
        /// </summary>
        public int[] WeekSteps
        {
            get { return weekSteps; }

        }
        /// <summary>
        /// Gets the offsets of dayseparators
        /// </summary>
        public int[] DaySteps
        {
            get { return daySteps; }

        }

        /// <summary>
        /// Gets the offsets of hourseparators
        /// </summary>
        public int[] HourSteps
        {
            get { return hourSteps; }
        }

        /// <summary>
        /// Gets the offsets of minuteseparators
        /// </summary>
        public int[] MinuteSteps
        {
            get { return minuteSteps; }
        }

        /// <summary>
        /// Gets the underlying list of time regions
        /// </summary>
        public TimeRegionList Regions
        {
            get { return regions; }
        }

        private int[] minuteSteps;
        private int[] hourSteps;
        private int[] daySteps;
        private int[] weekSteps;

        public TimeRegionPixelMapper()
        {
            _logicPxSize = 1;
            regions = new TimeRegionList();
            logTable = new Dictionary<int, TimeSpan>();
            // Built before subscribing, so the step arrays are never null.
            RebuildTimeSteps();
            regions.Changed += new EventHandler(OnRegionsChanged);
            regions.LengthChanged += new EventHandler<PropertyHasChangedEventArgs<TimeSpan>>(regions_LengthChanged);
            Debug.WriteLine(".................NEW PxMapper created.......");
        }

        /// <summary>
        /// Applies the given resolution to all regions
        /// </summary>
        /// <param name="res"></param>
        public void ApplyGlobalResolution(int res)
        {
            foreach (var region in regions)
            {
                region.MinutesPerPixel = res;
            }
            // StandardResolution is left unchanged, so a first region later created by SplitRegion
            // on an empty list still uses it.
            OnRegionsChanged(this, new EventArgs());
        }

        public int LogicPixelAddressOf(int physicalPx)
        {
            // Floor snaps to the start of the logic pixel, also for negatives. With size 4, 10
            // gives 8 and -1 gives -4.
            var logicPxAdr = (int)Math.Floor((double)physicalPx / LogicPxSize);
            return logicPxAdr * LogicPxSize;
        }

        /// <summary>
        /// Mapping graphical pixel to timepoint
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        /// 
        public TimeSpan MapPoint(int pixel)
        {
            // -1 tick is below every non-negative span. The first region that returns zero or more
            // wins, and the result stays -1 tick when none does or the list is empty.
            var result = new TimeSpan(-1);
            TimeSpan mapResult;
            foreach (var region in regions)
            {
                mapResult = region.Map(pixel);
                if (mapResult > result)
                {
                    result = mapResult;
                    break;
                }
            }
            return result;
        }

        public int  MapPoint(TimeSpan point)
        {
            // The first region that returns zero or more wins, and the result stays -1 when none
            // does or the list is empty.
            var result = -1;
            int mapResult;
            foreach (var region in regions)
            {
                mapResult = region.Map(point);
                if (mapResult > result)
                {
                    result = mapResult;
                    break;
                }
                
            }
            return result;
        }

        /// <summary>
        /// finds the timeregion that contains the timepoint
        /// </summary>
        /// <param name="timePoint"></param>
        /// <returns></returns>
        public TimeRegion FindRegion(TimeSpan timePoint)
        {
            foreach (var tr in regions)
            {
                // Both ends are inclusive, so a border point matches the earlier region in list
                // order. Returns null when no region contains the point.
                if (tr.Start <= timePoint && timePoint <= tr.End) return tr;
            }
            return null;
        }

        private void ResetLogTable()
        {
            logTable.Clear();
        }


        /// <summary>
        /// Splits a existing region at the given timepoint.
        /// currently the operations is valid only if the given time point lies inside a exisintg region and not
        /// at a border of any two regions.
        /// </summary>
        /// <param name="timePoint">The point where the region should be split</param>
        public void SplitRegion(TimeSpan timePoint)
        {
            TimeRegion processed = null;

            // if tere is no split currently, just add the first one.
            if (regions.Count < 1)
            {
                TimeRegion tr = new TimeRegion();
                tr.LogicPixelSize = LogicPxSize;
                tr.Length = timePoint;
                tr.MinutesPerPixel = _standardResolution;
                regions.AddFirst(tr);
                OnSplitAdded(tr);
                return;
            }

            // find outi the exact time region where the splitting point lies
            foreach (var tr in regions)
            {
                // Strict bounds: a point on a region border or outside every region leaves the
                // list unchanged, with no event.
                if (tr.Start < timePoint && timePoint < tr.End)
                {
                    processed = tr;
                    break;
                }
            }
            if (processed != null)
            {
                int resolution = processed.MinutesPerPixel;

                // create a new timeregion
                TimeRegion newTR = new TimeRegion();
                newTR.LogicPixelSize = LogicPxSize;
                // event will be occured when splitted successfully
                regions.Changed -= new EventHandler(OnRegionsChanged);

                // init time resolution (this indirectly changes the pixel-length also)
                // this field is temporary property
                newTR.MinutesPerPixel = resolution;

                // set the new time length
                // this indirectly changes the pixel length also
                newTR.Length = timePoint - processed.Start;
                // splits the old time length
                // this indirectly changes the pixel length also
                TimeSpan restLength = processed.End - timePoint;
                // insert the new region before 'processed' region
                var node = regions.Find(processed);
                regions.AddBefore(node, newTR);
                // finishing split operation
                processed.Length = restLength;

                // event will not be occued after adding is finished
                OnSplitAdded(newTR);
                regions.Changed += new EventHandler(OnRegionsChanged);
            }

        }

        public void UnSplitRegion(TimeSpan timePoint)
        {
            TimeRegion processed = null;
            // find out the right region where the split point lies
            foreach (var tr in regions)
            {
                // Only a region whose end equals timePoint is merged, and only into the region
                // after it. The last region has no successor and is left as is.
                if (tr.End == timePoint)
                {
                    processed = tr;
                    break;
                }
            }

            // find that region  and its upper region
            var node = regions.Find(processed);
            // if the upper region exists, (still more than 1 regions exist)

            if (node != null && node.Next != null)
            {
                var upper = node.Next.Value;

                // Summed before the removal. Example: 4h and 6h regions merged at 4h become one
                // 10h region.
                var newLength = processed.Length + upper.Length;
                var newPxLength = processed.PxLength + upper.PxLength;
                regions.SuspendChangeEvent();
                regions.Remove(processed);
                OnSplitRemoved(processed);
                upper.Length = newLength;
                upper.PxLength = newPxLength;
                regions.ResumeChangeEvent(true);
            }

        }

        /// <summary>
        /// clears all regions and resets the pixelmapper
        /// </summary>
        public void Clear()
        {
            // Raised before clearing, so handlers can still read the regions.
            OnClearing();
            regions.Clear();
        }

        /// <summary>
        /// this is called every time after pixelmapper gets Changed,
        /// since for each operation doing partial modification for PixelTimeSteps is
        /// complex, we just recalculate PixelTimeSteps each time when modification is finished
        /// </summary>
        private void RebuildTimeSteps()
        {
            var tooClose = false;
            // Reset to empty rather than null, so the step properties can always be enumerated,
            // even when a coarse level fails.
            weekSteps = new int[0];
            daySteps = new int[0];
            hourSteps = new int[0];
            minuteSteps = new int[0];

            // start with a week grid and refine while the separators stay far enough apart
            List<int> result = new List<int>();
            // Grid lines are tried coarse to fine: weeks, days, 12h, 6h, 4h, 1h, minutes. A level
            // is kept only if no two neighbouring lines are 2 px or less apart (4 px or less for
            // hours). The first level that fails is dropped, and all finer arrays stay empty.
            for (var i = 0; TimeSpan.FromDays(i * 7) <= regions.Length; i++)
            {
                result.Add(this.MapPoint(TimeSpan.FromDays(i * 7)));
                if (i > 0 && result[i - 1] >= result[i] - 2)
                {
                    tooClose = true;
                    break;
                }
            }
            if (!tooClose)
            {
                weekSteps = result.ToArray();
                result = new List<int>();
                for (var i = 0; TimeSpan.FromDays(i) <= regions.Length; i++)
                {
                    result.Add(this.MapPoint(TimeSpan.FromDays(i)));
                    if (i > 0 && result[i - 1] >= result[i] - 2)
                    {
                        tooClose = true; break;
                    }
                }
                if (!tooClose)
                {
                    daySteps = result.ToArray();
                    List<int> hours = new List<int>();
                    // Multiples of 24 hours are skipped because day lines already mark them. Hour
                    // 0 is the only exception. Neighbours are compared by list position, not i,
                    // since skipped hours leave gaps.
                    for (int i = 0; TimeSpan.FromHours(i * 12) <= regions.Length; i++)
                    {
                        if (i == 0 || (i * 12) % 24 != 0)
                        {
                            hours.Add(this.MapPoint(TimeSpan.FromHours(i * 12)));
                            if (hours.Count > 1 && hours[hours.Count - 2] >= hours[hours.Count - 1] - 4)
                            {
                                tooClose = true;
                                break;
                            }
                        }
                    }
                    if (!tooClose)
                    {
                        // Each finer hour level that fits replaces this one. If a region maps
                        // linearly at 24 px per day, 12h and 6h fit (12 and 6 px), but 4h fails at
                        // a 4 px gap, so hourSteps keeps the 6-hour lines.
                        hourSteps = hours.ToArray();

                        hours.Clear();
                        for (int i = 0; TimeSpan.FromHours(i * 6) <= regions.Length; i++)
                        {
                            if (i == 0 || (i * 6) % 24 != 0)
                            {
                                hours.Add(this.MapPoint(TimeSpan.FromHours(i * 6)));
                                if (hours.Count > 1 && hours[hours.Count - 2] >= hours[hours.Count - 1] - 4)
                                {
                                    tooClose = true;
                                    break;
                                }
                            }
                        }
                        if (!tooClose)
                        {
                            hourSteps = hours.ToArray();

                            hours.Clear();
                            for (int i = 0; TimeSpan.FromHours(i * 4) <= regions.Length; i++)
                            {
                                if (i == 0 || (i * 4) % 24 != 0)
                                {
                                    hours.Add(this.MapPoint(TimeSpan.FromHours(i * 4)));
                                    if (hours.Count > 1 && hours[hours.Count - 2] >= hours[hours.Count - 1] - 4)
                                    {
                                        tooClose = true;
                                        break;
                                    }
                                }
                            }
                            if (!tooClose)
                            {
                                hourSteps = hours.ToArray();

                                hours.Clear();
                                for (int i = 0; TimeSpan.FromHours(i) <= regions.Length; i++)
                                {
                                    if (i == 0 || i % 24 != 0)
                                    {
                                        hours.Add(this.MapPoint(TimeSpan.FromHours(i)));
                                        if (hours.Count > 1 && hours[hours.Count - 2] >= hours[hours.Count - 1] - 4)
                                        {
                                            tooClose = true;
                                            break;
                                        }
                                    }
                                }
                                if (!tooClose)
                                {
                                    hourSteps = hours.ToArray();

                                    result = new List<int>();
                                    for (var i = 0; TimeSpan.FromMinutes(i) <= regions.Length; i++)
                                    {
                                        result.Add(this.MapPoint(TimeSpan.FromMinutes(i)));
                                        if (i > 0 && result[i - 1] >= result[i] - 2)
                                        {
                                            tooClose = true;
                                            break;
                                        }
                                    }
                                    if (!tooClose)
                                    {
                                        minuteSteps = result.ToArray();
                                    }
                                }

                            }
                        }
                    }
                }

            }

        }

        /// <summary>
        /// event handler when underlying regionlist got modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRegionsChanged(object sender, EventArgs e)
        {
            // Steps are rebuilt before SplittingChanged, so subscribers read the current grid.
            RebuildTimeSteps();

            OnSplittingChanged();

        }

        // just bubble up the event from underlying class
        void regions_LengthChanged(object sender, PropertyHasChangedEventArgs<TimeSpan> e)
        {
            // Rebuilt before forwarding, so LengthChanged handlers see steps for the new length.
            RebuildTimeSteps();
            if (LengthChanged != null) LengthChanged(this, e);
        }



        public event EventHandler<PropertyHasChangedEventArgs<TimeSpan>> LengthChanged;

        public event EventHandler Clearing;
        protected virtual void OnClearing()
        {
            if (Clearing != null)
            {
                Clearing(this, new EventArgs());
            }
        }


        public event EventHandler SplittingChanged;
        protected virtual void OnSplittingChanged()
        {
            if (SplittingChanged != null)
            {
                SplittingChanged(this, new EventArgs());
            }
        }

        public event EventHandler<SplittingEventArgs> SplitAdded;
        protected virtual void OnSplitAdded(TimeRegion tr)
        {
            if (SplitAdded != null)
            {
                SplittingEventArgs e = new SplittingEventArgs(tr);
                SplitAdded(this, e);
            }
        }

        public event EventHandler<SplittingEventArgs> SplitRemoved;
        protected virtual void OnSplitRemoved(TimeRegion tr)
        {
            if (SplitRemoved != null)
            {
                SplittingEventArgs e = new SplittingEventArgs(tr);
                SplitRemoved(this, e);
            }
        }
    }


    /// <summary>
    /// Carries the region that was added, or the region that was merged away.
    /// </summary>
    public class SplittingEventArgs : EventArgs
    {
        private TimeRegion tr;
        public TimeRegion TimeRegion
        {
            get { return tr; }
        }

        public SplittingEventArgs(TimeRegion tr)
        {
            this.tr = tr;
        }
    }



}
