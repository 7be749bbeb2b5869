/*
 * Holds SidMapping items keyed by SampleId, with the base class managing ownership on add and
 * remove.
 */
using System;
using System.Collections.Generic;

using Caldaza.Common.Collections;

namespace Xeml.Document
{
    public class DataMappings : ObservableIdCollectionBase<SidMapping, int>
    {
        public bool Contains(SidMapping s)
        {
            // Several mappings may share one SampleId, so every match is checked with Equals.
            List<SidMapping> items = base.FindAll(s.SampleId);
            foreach (SidMapping item in items)
            {
                if (s.Equals(item)) return true;
            }
            return false;
        }

        protected override int GetIdentifier(SidMapping item)
        {
            return item.SampleId;
        }

        protected override void SetOwner(SidMapping item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(SidMapping item)
        {
            item.Collection = null;
        }
    }
}
