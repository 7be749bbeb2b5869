/*
 * Builds position columns from a document. Emit clears the inherited _columns table and walks
 * every story node of the StoryBoard, collecting the VariableTerm positions held by each story's
 * observation points, observations and partitions. Each distinct term becomes an enabled
 * Parameter-level container column, with one Context-level sub-column for each context the term
 * lists. Columns are keyed by Name, so a term met again in a later story reuses the existing
 * column and only adds sub-columns it lacks.
 */
using System.Collections.Generic;
using System.Linq;
using Xeml.Document;
using Xeml.Document.Contracts;
using Caldaza.Common.Collections;
using Xeml.Sampling;

namespace Xeml.Sampling
{
    /// <summary>
    /// Extracts the Xeml Position attachements from observation points, and
    /// stores them in a table.
    /// </summary>
    public class PositionColumnEmitter : ColumnEmitter
    {
        public override void Emit(IDocument xemlDoc)
        {
            // Clearing first makes each call rebuild the table from scratch instead of appending
            // to the previous result.
            _columns.Clear();

            foreach (TreeNode<StoryBase> node in xemlDoc.StoryBoard)
            {
                ExtractCols(node.Content);
            }
        }

        #region Helpers
        private void ExtractCols(StoryBase storyBase)
        {
            // The dictionary removes duplicates within one story only; repeats across stories are
            // merged later through _columns.
            Dictionary<string, VariableTerm> dict = new Dictionary<string, VariableTerm>();

            string key;
            foreach (ObservationPoint op in storyBase.ObservationPoints)
            {
                foreach (Observation o in op.Observations)
                {
                    foreach (Partition pa in o.Partitions)
                    {
                        foreach (VariableTerm term in pa.Positions)
                        {
                            // The first term seen for a namespace alias plus term id is kept, and
                            // later terms with the same key are ignored.
                            key = term.NameSpaceAlias + term.TermId;
                            if(!dict.ContainsKey(key))
                            dict.Add(key, term);
                        }
                    }
                }
            }

            PositionColumn col;
            PositionColumn subcol;
            foreach (KeyValuePair<string, VariableTerm> pair in dict)
            {
                col = new PositionColumn();
                col.ColumnLevel = ParameterColumnLevel.Parameter;
                col.DataType = typeof(string);
                col.Term = pair.Value;
                col.IsContainerColumn = true;
                col.Enabled = true;

                // If an earlier story already produced a column with this name, the new column is
                // dropped and the existing one receives the sub-columns.
                if (!_columns.ContainsKey(col.Name))
                    _columns.Add(col.Name, col);
                else
                    col = (PositionColumn)_columns[col.Name];

                foreach (string context in pair.Value.ContextList())
                {
                    subcol = new PositionColumn();
                    subcol.Term = pair.Value;
                    subcol.Context = context;
                    subcol.DataType = typeof(string);
                    subcol.Enabled = true;
                    subcol.ColumnLevel = ParameterColumnLevel.Context;

                    // A context name already present is skipped, so a repeated context adds only
                    // one sub-column.
                    if (!col.SubColumns.ContainsKey(subcol.Name))
                        col.SubColumns.Add(subcol.Name, subcol);
                }
            }
        }
        #endregion Helpers
        #region Constructors
        public PositionColumnEmitter()
        {
            // Creates the table Emit clears, so Emit must not run on an instance whose _columns
            // was never set.
            _columns = new Dictionary<string, Column>();
            name = "Positioning";
        }
        #endregion Constructors
    }
}
