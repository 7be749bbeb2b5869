namespace Xeml.Document 
{
     /// <summary>
     /// An individual tracks the collection that holds it. Moving it between collections raises no
     /// change notification.
     /// </summary>
     public class Individual : XemlAnnotatableObject 
     {  
        private IndividualsCollection _collection;

        /// <summary>
        /// Constructor method for an Individual.
        /// </summary>
        public Individual()
        {
        }
        
        /// <summary>
        /// The unique ID of this individual.  The
        /// ID referes to the individual in the database.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets the IndividualsCollection that contains
        /// this Individual.
        /// </summary>
        public IndividualsCollection Collection
        {
            get
            {
                return _collection;
            }
            set
            {
                // Assigning the collection it already has leaves the field unchanged.
                if (value != _collection)
                {
                    _collection = value;
                }
            }
        }
    }
}
