/*
 * Event argument types for normalisation changes: the base carries the mode that values are shown
 * relative to and the replica group, and the heat map subclass adds the result table.
 */
using System;

namespace braneVel.XemlProfile
{
    public class NormalisationChangedEventArgs : EventArgs
    {
        public ShowingValuesRelativeToEnum ShowingValuesRelativeTo { get; private set; }
        public int ShowingValuesRelativeToReplicaGroup { get; private set; }

        public NormalisationChangedEventArgs(ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) {
            this.ShowingValuesRelativeTo = ShowingValuesRelativeTo;
            this.ShowingValuesRelativeToReplicaGroup = ShowingValuesRelativeToReplicaGroup;
        }
    }

    public class HeatMapVisualisationTableEventArgs : NormalisationChangedEventArgs
    {
        public XemlExperimentHeatMapDataTable table { get; private set; }

        public HeatMapVisualisationTableEventArgs(XemlExperimentHeatMapDataTable table, ShowingValuesRelativeToEnum ShowingValuesRelativeTo, int ShowingValuesRelativeToReplicaGroup) : base(ShowingValuesRelativeTo, ShowingValuesRelativeToReplicaGroup) {
            this.table = table;
        }

        /// <summary>
        /// Copies both normalisation settings from the table itself so the arguments match its
        /// current state; a null table throws NullReferenceException.
        /// </summary>
        public HeatMapVisualisationTableEventArgs(XemlExperimentHeatMapDataTable ResultTable) : this(ResultTable, ResultTable.ShowingValuesRelativeTo, ResultTable.ShowingValuesRelativeToReplicaGroup) { }
    }
}
