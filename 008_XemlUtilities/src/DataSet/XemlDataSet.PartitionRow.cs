using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace XemlUtilities.DataSet
{
    public partial class XemlDataSet
    {
        public class PartitionRow : System.Data.DataRow
        {
            private XemlDataSet.PartitionDataTable tablePartition;

            internal void AssignAnnotation(Xeml.Document.Partition p)
            {
                short? aID = ((XemlDataSet)this.tablePartition.DataSet).Annotation.Add(FK_Document, p);
                if (aID.HasValue)
                    AnnotationId = aID.Value;
            }

            internal int GetXemlHashCode()
            {
                int h = this.ObservationRowParent.GetXemlHashCode();
                foreach (MaterialRow matrow in GetMaterialRows())
                    h ^= matrow.GetXemlHashCode();
                OntologyRow positioningOntology =
                    ((XemlDataSet)tablePartition.DataSet).Ontology.SingleOrDefault(x => x.NameSpaceAlias == "XPO");
                if (positioningOntology != null)
                    foreach (TermRow positioningAttribute in
                        ((XemlDataSet)tablePartition.DataSet).Term.Where(x => x.FK_Document == FK_Document && x.FK_Ontology == positioningOntology.Id))
                        foreach (ValueRow val in
                            ((XemlDataSet)tablePartition.DataSet).Value.Where(x => !x.IsFK_PartitionNull())
                                .Where(x => x.FK_Document == FK_Document && x.FK_Partition == Id && x.FK_Story == FK_Story && x.FK_Term == positioningAttribute.Id))
                            h ^= positioningAttribute.GetXemlHashCode() ^ val.Value.GetHashCode();
                return h;
            }

            internal int GetXemlHashCode(Description d)
            {
                switch (d)
                {
                    case Description.StoryId:
                    case Description.TargetTime:
                    case Description.GermPlasm:
                    case Description.DevelopmentalStage:
                        return this.ObservationRowParent.GetXemlHashCode(d);
                    case Description.Material:
                        {
                            int h = 0;
                            foreach (MaterialRow matrow in this.GetMaterialRows())
                                h ^= matrow.GetXemlHashCode();
                            return h;
                        }
                    case Description.Position:
                        {
                            int h = 0;
                            OntologyRow positioningOntology = ((XemlDataSet)tablePartition.DataSet).Ontology.SingleOrDefault(x => x.NameSpaceAlias == "XPO");
                            if (positioningOntology != null)
                                foreach (TermRow positioningAttribute in ((XemlDataSet)tablePartition.DataSet).Term.Where(x => x.FK_Document == FK_Document && x.FK_Ontology == positioningOntology.Id))
                                    foreach (ValueRow val in ((XemlDataSet)tablePartition.DataSet).Value.Where(x => !x.IsFK_PartitionNull()).Where(x => x.FK_Document == FK_Document && x.FK_Partition == Id && x.FK_Story == FK_Story && x.FK_Term == positioningAttribute.Id))
                                        h ^= positioningAttribute.GetXemlHashCode() ^ val.Value.GetHashCode();
                            return h;
                        }
                    default:
                        throw new ArgumentOutOfRangeException("d");
                }
            }

            internal IEnumerable<KeyValuePair<Description, string>> GetXemlDescription()
            {
                foreach (var kv in ObservationRowParent.GetXemlDescription())
                    yield return kv;
                foreach (string matrow in GetMaterialRows().Select(x => x.GetXemlDescription()).Distinct().OrderBy(x => x))
                    yield return new KeyValuePair<Description, string>(Description.Material, matrow);
                OntologyRow positioningOntology =
                    ((XemlDataSet)tablePartition.DataSet).Ontology.SingleOrDefault(x => x.NameSpaceAlias == "XPO");
                if (positioningOntology != null)
                {
                    var positions =
                        ((XemlDataSet)tablePartition.DataSet).Term.Where(t => t.FK_Document == FK_Document && t.FK_Ontology == positioningOntology.Id)
                        .Join(((XemlDataSet)tablePartition.DataSet).Value.Where(x => !x.IsFK_PartitionNull()).
                            Where(x => x.FK_Document == FK_Document && x.FK_Partition == Id && x.FK_Story == FK_Story),
                                x => x.Id, y => y.FK_Term, (x, y) => new { term = x.Name, val = y.Value }).Distinct().ToList();
                    foreach (var v in positions)
                        yield return new KeyValuePair<Description, string>(Description.Position, v.term + ": " + v.val);
                }
            }

            internal double GetTargetTime()
            {
                return ObservationRowParent.GetTargetTime();
            }

            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            [System.Diagnostics.DebuggerNonUserCode]
            internal PartitionRow(DataRowBuilder rb) : base(rb)
            {
                this.tablePartition = (XemlDataSet.PartitionDataTable)this.Table;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public short FK_Document
            {
                get { return (short)this[this.tablePartition.FK_DocumentColumn]; }
                set { this[this.tablePartition.FK_DocumentColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public short FK_Story
            {
                get { return (short)this[this.tablePartition.FK_StoryColumn]; }
                set { this[this.tablePartition.FK_StoryColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public short Id
            {
                get { return (short)this[this.tablePartition.IdColumn]; }
                set { this[this.tablePartition.IdColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public int FK_Sample
            {
                get { return (int)this[this.tablePartition.FK_SampleColumn]; }
                set { this[this.tablePartition.FK_SampleColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public int FK_Observation
            {
                get { return (int)this[this.tablePartition.FK_ObservationColumn]; }
                set { this[this.tablePartition.FK_ObservationColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public short AnnotationId
            {
                get
                {
                    try
                    {
                        return (short)this[this.tablePartition.AnnotationIdColumn];
                    }
                    catch (InvalidCastException e)
                    {
                        throw new StrongTypingException("The value for column 'AnnotationId' in table 'Partition' is DBNull.", e);
                    }
                }
                set { this[this.tablePartition.AnnotationIdColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public SampleRow SampleRowParent
            {
                get { return (SampleRow)this.GetParentRow(this.Table.ParentRelations["FK_Partition_Sample"]); }
                set { this.SetParentRow(value, this.Table.ParentRelations["FK_Partition_Sample"]); }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public ObservationRow ObservationRowParent
            {
                get { return (ObservationRow)this.GetParentRow(this.Table.ParentRelations["FK_Partition_Observation"]); }
                set { this.SetParentRow(value, this.Table.ParentRelations["FK_Partition_Observation"]); }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsAnnotationIdNull()
            {
                return this.IsNull(this.tablePartition.AnnotationIdColumn);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetAnnotationIdNull()
            {
                this[this.tablePartition.AnnotationIdColumn] = Convert.DBNull;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public MaterialRow[] GetMaterialRows()
            {
                if (this.Table.ChildRelations["FK_Partition_Material"] == null)
                    return new MaterialRow[0];
                else
                    return (MaterialRow[])this.GetChildRows(this.Table.ChildRelations["FK_Partition_Material"]);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public ValueRow[] GetValueRows()
            {
                if (this.Table.ChildRelations["FK_Partition_Value"] == null)
                    return new ValueRow[0];
                else
                    return (ValueRow[])this.GetChildRows(this.Table.ChildRelations["FK_Partition_Value"]);
            }
        }
    }
}
