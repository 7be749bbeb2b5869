/*
 * Represents one story in a story board and keeps its observation points, variables, samples,
 * super samples and events, turning any change in them into a PropertyChanged notification. The
 * query methods merge data down the story tree: a story that is a StorySplit first asks the
 * Content of its parent node for the same result, then adds or overrides with its own variables.
 * Recursion climbs until it reaches a story that is not a StorySplit. Every query calls
 * StoryBoard.FindNode(this), so StoryBoard must be set and must contain this story. In the
 * iterator methods that call only runs once enumeration starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    public abstract class StoryBase : XemlAnnotatableObject, INotifyPropertyChanged
    {
        protected String _label;
        /// <summary>
        /// Needed by every query method to find this story's node and, for a split, its parent.
        /// </summary>
        protected StoryBoard _storyBoard;

        protected ObservationPointCollection _observationPoints;

        protected VariableCollection _variables;

        protected SampleCollection _samples;

        protected SuperSampleCollection _superSamples;

        /// <summary>
        /// Coleccion de eventos que ocurren en esta situacion que seran 
        /// detectados si se dan en determinado transcurso.
        /// </summary>
        private EventCollection _events;

        public String Label
        {
            get { return _label; }
            set
            {
                // Notification is raised only on a real change, so assigning the same string twice
                // raises one event.
                if (_label != value)
                {
                    _label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        public StoryBoard StoryBoard
        {
            get { return _storyBoard; }
            // Unlike Label, assigning the board raises no PropertyChanged.
            set { _storyBoard = value; }
        }
  
        /// <summary>
        /// Coleccion de puntos de observacion de esta situacion
        /// </summary>
        public ObservationPointCollection ObservationPoints
        {
            get { return _observationPoints; }
        }

        public VariableCollection Variables
        {
            get { return _variables; }
        }

        public SampleCollection Samples
        {
            get { return _samples; }
        }

        public SuperSampleCollection SuperSamples
        {
            get { return _superSamples; }
        }

        /// <summary>
        /// Coleccion de eventos que ocurren en esta situacion que seran 
        /// detectados si se dan en determinado transcurso.
        /// </summary>
        public EventCollection Events
        {
            get
            {
                return _events;
            }
        }

       
        /// <summary>
        /// Each collection is given this story as its owner. Its CollectionChanged is relayed as a
        /// PropertyChanged named after the matching property, so listeners bound to the story see
        /// collection edits.
        /// </summary>
        public StoryBase()
        {
            _observationPoints = new ObservationPointCollection(this);
            _variables = new VariableCollection(this);
            _samples = new SampleCollection(this);
            _superSamples = new SuperSampleCollection(this);
            _events = new EventCollection(this);

            _observationPoints.CollectionChanged += delegate
            {

                OnPropertyChanged("ObservationPoints");
            };
            _variables.CollectionChanged += delegate
            {

                OnPropertyChanged("Variables");
            };
            _samples.CollectionChanged += delegate
            {

                OnPropertyChanged("Samples");
            };
            _superSamples.CollectionChanged += delegate
            {

                OnPropertyChanged("SuperSamples");
            };
            _events.CollectionChanged += delegate
            {

                OnPropertyChanged("Events");
            };

        }

        /// <summary>
        /// Crea u devuelve un diccionario con todos los nombres de los parametros definidos para este y
        /// los demas ancestros sin sus valores
        /// </summary>
        public Dictionary<String, List<String>> AllOverParameterNames()
        {
            Dictionary<String, List<String>> list = new Dictionary<String, List<String>>();


            // The node is used only in the split branch, where current.Parent.Content is the story
            // this split inherits from.
            TreeNode<StoryBase> current = this.StoryBoard.FindNode(this);

            if (this is StorySplit)
            {
                Dictionary<string, List<string>> inherited = current.Parent.Content.AllOverParameterNames();
                foreach (string id in inherited.Keys)
                {
                    // Inherited contexts are merged without repeats. If the parent gives "temp"
                    // with contexts [a, b], the entry starts as [a, b].
                    if (!list.ContainsKey(id))
                    {
                        List<string> contexts = new List<string>();
                        list.Add(id, contexts);
                    }

                    foreach (var c in inherited[id])
                    {
                        if (!list[id].Contains(c))
                            list[id].Add(c);
                    }
                }
            }
     
            // Each variable here must be a DynamicTerm, or the as cast yields null. Its contexts
            // are appended with AddRange and not checked with Contains, so a context the parent
            // already gave, such as a, gets a second copy.
            foreach (string id in _variables.ListIdentifiers())
            {
                if (!list.ContainsKey(id))
                {
                    List<string> contexts = new List<string>();
                    list.Add(id, contexts);
                }

                list[id].AddRange((_variables.Find(id) as DynamicTerm).ContextList().ToArray());
            }


            return list;
        }


        /// <summary>
        /// Crea u devuelve un diccionario con todos los valores definidos para este y
        /// los demas ancestros
        /// </summary>
        public Dictionary<DynamicTerm, List<String>> AllOverParameters()
        {
            // Keyed by term object rather than by identifier, so matching of inherited keys
            // depends on DynamicTerm equality.
            Dictionary<DynamicTerm, List<String>> list = new Dictionary<DynamicTerm, List<String>>();


            TreeNode<StoryBase> current = this.StoryBoard.FindNode(this);

            if (this is StorySplit)
            {
                Dictionary<DynamicTerm, List<string>> inherited = current.Parent.Content.AllOverParameters();
                foreach (DynamicTerm id in inherited.Keys)
                {
                    if (!list.ContainsKey(id))
                    {
                        List<string> contexts = new List<string>();
                        list.Add(id, contexts);
                    }

                    foreach (var c in inherited[id])
                    {
                        if (!list[id].Contains(c))
                            list[id].Add(c);
                    }
                }
            }

            // The direct cast throws InvalidCastException if any variable is not a DynamicTerm.
            foreach (Term t in _variables)
            {
                DynamicTerm p = (DynamicTerm)t;
                if (!list.ContainsKey(p))
                {
                    List<string> contexts = new List<string>();
                    list.Add(p, contexts);
                }

                list[p].AddRange(p.ContextList().ToArray());
            }

            return list;
        }


        /// <summary>
        /// Crea la lista de nombres de concepto heredados de ancestros y los del propio story
        /// </summary>
        public IEnumerable<String> InheritedVariablesTerms()
        {
            // The list is kept sorted so BinarySearch can test membership. Each identifier is
            // yielded once, with the parent's identifiers first and then this story's new ones.
            List<string> list = new List<string>();

            TreeNode<StoryBase> current = this.StoryBoard.FindNode(this);

            if (this is StorySplit)
            {
                IEnumerable<string> inherited = current.Parent.Content.InheritedVariablesTerms();
                foreach (string s in inherited)
                {
                    // A miss returns the complement of the insertion point. Searching "b" in [a,
                    // c] returns ~1, which is -2, and ~(-2) inserts at index 1, keeping the order.
                    int p = list.BinarySearch(s);
                    if (p < 0)
                    {
                        list.Insert(~p, s);
                        yield return s;
                    }
                }
            }

            foreach (Term s in _variables)
            {
                DynamicTerm t = (DynamicTerm)s;
                int p = list.BinarySearch(t.TermId);
                if (p < 0)
                {
                    list.Insert(~p, t.TermId);
                    yield return t.TermId;
                }
            }
        } 
        /// <summary>
        /// Obtiene la ListaValores de un parametro indicado del story buscando en este y en todos los ancestros
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public SortedDictionary<TimeSpan, ValueBase> SortedHistoryValues(string parameterName, string context)
        {
            // Copies the merged values into a dictionary ordered by time. Each value is cast to
            // ValueBase.
            return new SortedDictionary<TimeSpan, ValueBase>
                (HistoryValues(parameterName, context).ToDictionary(k => k.Key, v => (ValueBase)v.Value));
        }

        /// <summary>
        /// Obtiene la ListaValores de un parametro indicado del story buscando en este y en todos los ancestros
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public Dictionary<TimeSpan, DynamicValueBase> HistoryValues(string parameterName, string context)
        {
            // Keys are value times, so the result holds at most one value per time point, and
            // later sources replace earlier ones.
            Dictionary<TimeSpan, DynamicValueBase> list = new Dictionary<TimeSpan, DynamicValueBase>();

            TreeNode<StoryBase> current = this.StoryBoard.FindNode(this);

            if (this is StorySplit)
            {
                Dictionary<TimeSpan, DynamicValueBase> inherited = current.Parent.Content.HistoryValues(parameterName, context);
                // A split inherits only the parent's values at or before its own TimePoint. The
                // parent's dictionary is keyed by time, so these Adds cannot collide.
                foreach (DynamicValueBase val in inherited.Values.Where(x => x.Time <= (this as StorySplit).TimePoint))
                {
                    list.Add(val.Time, val);

                }
            }
            // Si hemos definido en este nivel ese termino, sus valores prevalecen sobre los ancestros
            if (Variables.Contains(parameterName))
            {
                DynamicTerm term = Variables.Find(parameterName) as DynamicTerm;
                // Only values for the requested context are taken. They replace any inherited
                // value with the same time. If the parent has values at 0h and 5h, the split is at
                // 3h and this story sets 3h, the result holds 0h and 3h.
                List<DynamicValueBase> valores = term.ValueBy(context);
                foreach (DynamicValueBase val in valores)
                {
                    if (list.ContainsKey(val.Time)) list.Remove(val.Time);
                    list.Add(val.Time, val);
                }
            }
            return list;
        }

        /// <summary>
        /// Genera la coleccion de puntos de tiempo en los que se dan cambio de estado para los valores 
        /// que definen esta situacion
        /// </summary>
        public IEnumerable<TimeSpan> HistoryTimePoints(bool recursive)
        {

            // Sorted list of times already yielded, so each distinct time is produced once.
            // Inherited times come first, then new ones from this story.
            List<TimeSpan> alltstamps = new List<TimeSpan>();
            TreeNode<StoryBase> current = this.StoryBoard.FindNode(this);

            // With recursive false, or for a story that is not a split, only this story's own
            // variable times are listed. Inherited times here are not cut at the split's
            // TimePoint, unlike in HistoryValues.
            if (this is StorySplit && recursive)
            {

                IEnumerable<TimeSpan> inherited = current.Parent.Content.HistoryTimePoints(recursive);
                foreach (TimeSpan t in inherited)
                {
                    int p = alltstamps.BinarySearch(t);
                    if (p < 0)
                    {
                        alltstamps.Insert(~p, t);
                        yield return t;
                    }
                }
            }

            foreach (Term s in Variables)
            {
                DynamicTerm term = (DynamicTerm)s;
                // recorremos todos los valores definidos para el termino
                // en cada context
                foreach (DynamicValueBase v in term.Values)
                {
                    int p = alltstamps.BinarySearch(v.Time);
                    if (p < 0)
                    {
                        alltstamps.Insert(~p, v.Time);
                        yield return v.Time;
                    }
                }
            }
          

        }

        #region PropertyChanged EVENTS
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propName)
        {
            // Handlers are checked for null because the event is null while nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion
    }
}
