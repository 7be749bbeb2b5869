/*
 * Gives every environment-variable term of a parsed OBO file the same three context
 * specifications, so classes deriving from this one need no context data from the file itself.
 * BuildContexts pairs each such parsed stanza with the term of the same id in _terms. It then adds
 * a Quantity, a ResponseRange and a FreeText spec to both, and each spec is a fresh object from
 * its own factory method.
 */
using System;
using System.Linq;
using Xeml.Document;
using Xeml.Document.EnvironmentalOntology;
using System.Threading.Tasks;
using Xeml.Document.Contracts;
namespace Xeml.Document.Ontologies.OBO
{
    public abstract class ContextLessHandler:OboHandler
    {
        protected override void BuildContexts(ParsedOboFile collection)
        {
            Parallel.ForEach(collection.Where(x => x.isEnvironmentVariableTerm), currentXeoTermWithContext =>
            {
                // Single throws unless exactly one term in _terms has this id; if that term is not
                // an XeoTerm, the cast gives null and reading Name throws.
                var xeoTerm = _terms.Single(x => x.TermId == currentXeoTermWithContext.Id) as XeoTerm;
                var uniqueName = xeoTerm.Name;

                // The same spec instance goes into the term's name-keyed collection and the
                // stanza's list, so both refer to one object.
                var varContextSpec = CreateQuantityContext(uniqueName);
                xeoTerm.ContextCollection.Add(varContextSpec.Name, varContextSpec);
                currentXeoTermWithContext.contextCollection.Add(varContextSpec);

                varContextSpec = CreateResponseRangeContext(uniqueName);
                xeoTerm.ContextCollection.Add(varContextSpec.Name, varContextSpec);
                currentXeoTermWithContext.contextCollection.Add(varContextSpec);

                varContextSpec = CreateFreeTextContext();
                xeoTerm.ContextCollection.Add(varContextSpec.Name, varContextSpec);
                currentXeoTermWithContext.contextCollection.Add(varContextSpec);

            });
        }

        /// <summary>
        /// Text-typed context whose only allowed value, and default, is the term name itself; a
        /// term named "light" yields one enum entry "light" with default "light".
        /// </summary>
        VariableContextSpec CreateQuantityContext(string termName)
        {
            VariableContextSpec spec = new VariableContextSpec();

            spec.UnitSet = new UnitSet();
            spec.TypeDefine = new TypeSpecification();
            spec.Name = "Quantity";
            spec.TypeDefine.BaseType = VariableDataTypes.Text;
            
            var extension = new Document.EnvironmentalOntology.Enum();
            
            extension.TextVal = termName;
            spec.TypeDefine.TypeSpecifica.Add(extension);

            spec.DefaultValue = termName; 
            
            return spec;
            
        }
        
        /// <summary>
        /// Text-typed rating from 0 to 9: Min 0 and Max 9, plus ten enum entries "0" through "9"
        /// from Range(0,10), with default "5".
        /// </summary>
        VariableContextSpec CreateResponseRangeContext(string termName)
        {
            VariableContextSpec spec = new VariableContextSpec();

            spec.UnitSet = new UnitSet();
            spec.TypeDefine = new TypeSpecification();
            spec.Name = "ResponseRange";
            spec.TypeDefine.BaseType = VariableDataTypes.Text;

            spec.TypeDefine.TypeSpecifica.Add(new Min(0));
            spec.TypeDefine.TypeSpecifica.Add(new Max(9));
            foreach (var num in Enumerable.Range(0,10))
            {
                spec.TypeDefine.TypeSpecifica.Add(new Document.EnvironmentalOntology.Enum(num.ToString()));
            }
            
            spec.DefaultValue = "5";
            
            return spec;
            
        }

        /// <summary>
        /// Unrestricted text context: no enum values and no default value are set.
        /// </summary>
        VariableContextSpec CreateFreeTextContext()
        {
            VariableContextSpec spec = new VariableContextSpec();

            spec.UnitSet = new UnitSet();
            spec.TypeDefine = new TypeSpecification();
            spec.Name = "FreeText";
            spec.TypeDefine.BaseType = VariableDataTypes.Text;

            return spec;

        }
    }
}
