/*
 * Models a cycle as a dynamic value made of an ordered set of child dynamic values, whose length
 * is the sum of their times. Both constructors attach handlers to the child collection, so every
 * added child is flagged as a cycle value and unflagged when removed, and any change raises a
 * Length property notification. The copy constructor deep-copies each child after the handlers are
 * attached, so the copies get flagged too.
 */
using System;

using System.Text;


namespace Xeml.Document
{
    public class Cycle : DynamicValueBase
    {
        private TimeSpan length;
        private DynamicValueCollection values;

        public TimeSpan Length
        {
            get
            {
                TimeSpan t = TimeSpan.Zero;
                // Length is recomputed on each read, so 8h and 16h children give 24h and an empty
                // cycle gives zero. The foreach casts each item to DynamicValue, so every child
                // must be one.
                foreach (DynamicValue dv in Values) 
                {
                    t+= dv.Time;
                }
                return t;
            }
        }
        public DynamicValueCollection Values
        {
            get { return values; }
        }

        public Cycle()
        {
            values = new DynamicValueCollection();
            values.ItemAdded += new EventHandler<Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase>>(OnValueAdded);
            values.ItemRemoved += new EventHandler<Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase>>(OnValueRemoved);
            // Length has no stored value to update, so this notification is how listeners learn
            // that it changed.
            values.CollectionChanged += new EventHandler(OnValuesCollectionChanged);
        }
        
        public Cycle(Cycle cycle) : base(cycle)
        {
            // The handlers are attached before the copy loop so that each copied child is marked
            // as a cycle value when it is added.
            values = new DynamicValueCollection();
            values.ItemAdded += new EventHandler<Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase>>(OnValueAdded);
            values.ItemRemoved += new EventHandler<Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase>>(OnValueRemoved);
            values.CollectionChanged += new EventHandler(OnValuesCollectionChanged);
            
            this.length = cycle.length;
            
            foreach (DynamicValue dv in cycle.Values)
            {
                // Each child is duplicated rather than shared, so edits to the copy's values leave
                // the source cycle untouched.
                DynamicValue copyDV = new DynamicValue(dv);
                this.values.Add(copyDV);
            }

        }

        void OnValueRemoved(object sender, Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase> e)
        {
            (e.Item as DynamicValue).IsCycleValue = false;
        }

        void OnValueAdded(object sender, Caldaza.Common.Collections.ItemEventArgs<DynamicValueBase> e)
        {
            (e.Item as DynamicValue).IsCycleValue = true;
        }

        void OnValuesCollectionChanged(object sender, EventArgs e)
        {
            base.OnPropertyChanged("Length");
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            result.AppendFormat("cycle@{0}", this.Time.ToString());

            return result.ToString();
        }
    }
}
