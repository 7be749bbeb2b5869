/*
 * Turns a document's story board into a flat DataTable. First, the leaf columns of every
 * registered ColumnEmitter become table columns, and each one carries its Column object in
 * ExtendedProperties. Then each story node yields one row per sample, or a single row if it has no
 * samples. Each cell is filled by the Column matching that kind of source.
 */
using System.Collections.Generic;
using System.Data;

using Xeml.Document.Contracts;
using Xeml.Sampling.Contracts;

using Caldaza.Common.Collections;
using Xeml.Document;

namespace Xeml.Sampling
{
    public class StandardTableFormatter
        : ITableFormatter
    {
        /// <summary>
        /// Filled by callers through Emitter; with no emitters, Format still adds rows but the
        /// table has no columns.
        /// </summary>
        private List<ColumnEmitter> emitter;

        /// <summary>
        /// This property just hide the implementation-dependend topic that columnsgenerators 
        /// are not kept in an ITableFormatter Instance. These data are kept in SampleOutput.Sample.Columns
        /// instead.</summary>
        /// <returns>list of ColumnEmitter instances kept by the formatter instance</returns>
        public List<ColumnEmitter> Emitter
        {
            get { return emitter; }
        }

        public DataTable Format(IDocument document)
        {
            DataTable dt = new DataTable();

            // Column order follows emitter order, and container columns are flattened depth-first.
            foreach (ColumnEmitter ce in emitter)
            {
                foreach (Column col in ce.Columns.Values)
				{ 
					AddAllSubCols(dt,col);
				}
            }

            //=====
            foreach (TreeNode<StoryBase> node in document.StoryBoard)
            {
                if (node.Content.Samples.Count > 0)
                {
                    foreach (Sample sample in node.Content.Samples)
                    {
                        DataRow dr = dt.NewRow();

                        foreach (DataColumn dc in dt.Columns)
                        {
							// The Column instance is stored under the column's own name by
							// AddAllSubCols, which is what makes this lookup work.
							Column col = (Column)dc.ExtendedProperties[dc.ColumnName];

							// Variable columns read from the story, position and sample columns
							// from the sample, and event columns from the tree node.
							if (col is VariableColumn)
								dr[dc] = col.ExtractRowValue(node.Content);
							if (col is PositionColumn)
								dr[dc] = col.ExtractRowValue(sample);
							if (col is SampleColumn)
								dr[dc] = col.ExtractRowValue(sample);
							if (col is EventColumn)
								dr[dc] = col.ExtractRowValue(node);
							if (col is ObPointAnnotationColumn)
							{
								// The observation point is matched by the sample's time point; if
								// none is found, the cell stays DBNull.
								ObservationPoint op = node.Content.ObservationPoints.Find(sample.TimePoint);

								if (op != null)
								{
									dr[dc] = col.ExtractRowValue(op);
								}
							}
						}

                        dt.Rows.Add(dr);
                    }
                }
                else
                {
                    // A story without samples still gets one row, in which only the variable and
                    // event cells are filled.
                    DataRow dr = dt.NewRow();

					foreach (DataColumn dc in dt.Columns)
					{
						Column col = (Column)dc.ExtendedProperties[dc.ColumnName];

						if (col is VariableColumn)
							dr[dc] = col.ExtractRowValue(node.Content);
						if (col is EventColumn)
							dr[dc] = col.ExtractRowValue(node);
					}

                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }

		private void AddAllSubCols(DataTable dt, Column col)
		{
			// Only leaf columns become table columns; a repeated name makes
			// DataColumnCollection.Add throw DuplicateNameException.
			if (!col.IsContainerColumn)
			{

				XemlDataColumn cloneDataColumn = new XemlDataColumn();
				cloneDataColumn.ColumnName = col.Name;
				cloneDataColumn.Caption = col.DisplayName;
				cloneDataColumn.DataType = col.DataType;

				cloneDataColumn.ExtendedProperties.Add(
				        col.Name,
				        col);

				// Visible mirrors the column's Enabled flag.
				cloneDataColumn.Visible = col.Enabled;

				dt.Columns.Add(cloneDataColumn);
			}
			else
			{
				foreach (Column c in col.SubColumns.Values)
				{
					AddAllSubCols(dt, c);
				}
			}			
		}
        public StandardTableFormatter()
        {
            emitter = new List<ColumnEmitter>();
        }
    }
}
