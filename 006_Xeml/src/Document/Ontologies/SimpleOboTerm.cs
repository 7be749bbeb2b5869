/*
 * Represents one ontology term (name, namespace alias, definition and extra tag/value pairs) and
 * produces Term objects that copy those values. Terms with the same TermId can be put under
 * supervision: the term subscribes to their PropertyChanged events and rechecks each one on every
 * change, raising Validation for each mismatch. PushSupervisedProperties goes the other way and
 * overwrites every supervised term with the ontology values. Prototype lazily builds and caches
 * one unsupervised default Term.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Collections.ObjectModel;
using Xeml.Document;

namespace Xeml.Document.Ontologies{

  /// <summary>
  /// This class acts as a proxy for an ontology instance. It can be used to retrieve ontology information and to query persited xmi materials for violations. 
  /// 
  /// <remarks>Currently there is not much functionality implemented, this class is still in concept state.</remarks>
  /// </summary>
  public class SimpleOboTerm : Contracts.IOntologyTerm {

    private Contracts.TermAttributeCollection _attributes = new Contracts.TermAttributeCollection();

    private string _name;
    private string _nameSpace;
    private string _nameSpaceAlias;
    private string _definition;
    /// <summary>
    /// Each pair becomes an annotation on emitted or pushed terms, added in list order after the
    /// "def" annotation.
    /// </summary>
    private List<KeyValuePair<string, string>> _oboTagValuePairs;
    private string _termId;
    private List<Term> _supervisedObjects;
    /// <summary>
    /// Wraps the same list instance, so SupervisedObjects shows later adds and removes while
    /// callers cannot modify the list through it.
    /// </summary>
    private ReadOnlyCollection<Term> _readOnlySupervisedObjects;
    private SimpleOboTermCollection _collection;
    private Term _prototype;

    public SimpleOboTerm(string termId) {
      _termId = termId;
      _supervisedObjects = new List<Term>();
      _readOnlySupervisedObjects = new ReadOnlyCollection<Term>(_supervisedObjects);
      _oboTagValuePairs = new List<KeyValuePair<string, string>>();
    }


    #region IOntologyTerm Members

    public Contracts.TermAttributeCollection Attributes {
      get { return _attributes; }
    }

    public string Name {
      get {
        return this._name;
      }
      set {
        this._name = value;
      }
    }
    public string NameSpace {
      get {
        return this._nameSpace;
      }
      set {
        this._nameSpace = value;
      }
    }
    public string NameSpaceAlias {
      get {
        return this._nameSpaceAlias;
      }
      set {
        this._nameSpaceAlias = value;
      }
    }
    public string Definition {
      get {
        return this._definition;
      }
      set {
        this._definition = value;
      }
    }
    internal List<KeyValuePair<string, string>> OboTagValuePairs {
      get {
        return this._oboTagValuePairs;
      }
    }
    public string TermId {
      get {
        return _termId;
      }
      set {
        _termId = value;
      }
    }

    public IEnumerable<Term> SupervisedObjects {
      get {
        return _readOnlySupervisedObjects;
      }
    }

    /// <summary>
    /// Copies Name and NameSpaceAlias but not NameSpace. A "def" annotation is always added first,
    /// even when Definition is null. Supervising the result cannot throw, because the new term is
    /// built with this TermId.
    /// </summary>
    public Term EmitDefaultObject(bool supervised) {
      Term m = new Term(this.TermId);

      m.Name = Name;
      m.NameSpaceAlias = NameSpaceAlias;
      m.Annotations.Add(new TaggedAnnotation("def", Definition));

      foreach (KeyValuePair<string, string> kv in _oboTagValuePairs) {
        m.Annotations.Add(new TaggedAnnotation(kv.Key, kv.Value));
      }
      if (supervised)
        Supervise(m);
      
      return m;
    }

    public void Supervise(Term t) {
      if (t.TermId == this.TermId) {
        // The Contains check stops a term from being added twice, which would also subscribe the
        // handler twice and validate it twice per change.
        if (!_supervisedObjects.Contains(t)) {
          _supervisedObjects.Add(t);
          t.PropertyChanged += new PropertyChangedEventHandler(t_PropertyChanged);
        }
      }
      else {
        // On a mismatch nothing is registered and no handler is attached.
        throw new ArgumentException("TermId missmatch", "Parameter");
      }
    }

    /// <summary>
    /// Any property change, whichever property it names, triggers the full comparison.
    /// </summary>
    void t_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      Term m = sender as Term;
      ValidateMaterialProperties(m);
    }

    public void RejectSupervision(Term t) {
      if (_supervisedObjects.Contains(t)) {
        _supervisedObjects.Remove(t);
        // A new delegate over the same target and method compares equal to the one added in
        // Supervise, so this removes that subscription.
        t.PropertyChanged -= new PropertyChangedEventHandler(t_PropertyChanged);
      }
    }

    /// <summary>
    /// Lets callers re-run the check on demand, for example after this term's own values change,
    /// since only changes on the supervised terms fire automatically.
    /// </summary>
    public void ValidateSupervisedProperties() {
      foreach (Term m in _supervisedObjects) {
        ValidateMaterialProperties(m);
      }
    }
    /// <summary>
    /// Compares the supervised material with the ontology term definition. A ValidationEvent is raised when no parity is found.
    /// </summary>
    private void ValidateMaterialProperties(Term m) {

      //might not be a oo-idendifiy comparision
      if (m.Name != this.Name)
        OnValidation(SeverityCode.Error, "The used material term differs from the ontology term.", m);
      
      // The checks are independent, so one call can raise up to three Validation events for the
      // same term.
      if (m.NameSpaceAlias != this.NameSpaceAlias)
        OnValidation(SeverityCode.Error, "The used material namespace differs from the ontology term.", m);

      // A term with no "def" annotation passes this check.
      if (m.Annotations.Contains("def") &&
        m.Annotations.Find("def").Annotation != Definition)
        OnValidation(SeverityCode.Error, "The material definiton differs from the ontology term definition.", m);
    }
    
    public void PushSupervisedProperties() {
      foreach (Term m in _supervisedObjects) {
        m.Name = Name;
        m.NameSpaceAlias = NameSpaceAlias;
        // Clearing drops every annotation on the term, including ones not taken from this ontology
        // term, before "def" and the tag pairs are rebuilt.
        m.Annotations.Clear();
        m.Annotations.Add(new TaggedAnnotation("def", Definition));

        foreach (KeyValuePair<string, string> kv in _oboTagValuePairs) {
          m.Annotations.Add(new TaggedAnnotation(kv.Key, kv.Value));
        }
      }
    }

    #endregion

    #region IValidating Members

    public event EventHandler<ValidationMessage> Validation;
    protected virtual void OnValidation(SeverityCode sc, string message, object relObject) {
      // With no subscribers, mismatches are found but not reported anywhere.
      if (Validation != null) {
        Validation(this, new ValidationMessage(sc, message, relObject, false));
      }
    }

    #endregion

    #region IPrototype Members

    public SimpleOboTermCollection Collection {
      get {
        return _collection;
      }
      set {
        if (value != this._collection) {
          _collection = value;
        }
      }
    }

    public Term Prototype {
      get {
        // Built on first read only. Later changes to Name, Definition or the tag pairs do not
        // reach the cached prototype, and it is never supervised.
        if (_prototype == null)
          _prototype = EmitDefaultObject(false);
        return _prototype;
      }
    }

    #endregion

    #region IOntologyTerm Members


    /// <summary>
    /// The explicit interface implementation forwards to the public method, so both call paths
    /// behave the same.
    /// </summary>
    Term Contracts.IOntologyTerm.EmitDefaultObject(bool supervised) {
      return EmitDefaultObject(supervised);
    }

    #endregion
  }
}
