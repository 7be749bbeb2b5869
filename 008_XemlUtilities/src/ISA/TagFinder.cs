/*
 * Exports TagFinder parameters for one XEML document as a tab-separated stream with a header line.
 * A SQL query finds the tag lists of chromatograms whose names match the document's Chromatogram
 * sample mappings. It then returns each tag list file's parameter name and value pairs, ordered by
 * name. GetTagFileDetails is a lazy iterator, so the database is only queried while GetStream's
 * loop enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.IO;

namespace XemlUtilities.ISA
{
    class TagFinder
    {
        public static MemoryStream GetStream(Guid xemlId, string connectionstring)
        {
            var ms = new MemoryStream();
            // The writer is not disposed, which would close the memory stream. Flush is needed
            // before the seek, or buffered lines would be missing from the stream.
            StreamWriter sw = new StreamWriter(ms);
            sw.WriteLine("TagFinder file ID" + "\t" + "parameter name" + "\t" + "value");
            foreach (var row in GetTagFileDetails(xemlId, connectionstring))
            {
                sw.WriteLine(row.Item1 + "\t" + row.Item2 + "\t" + row.Item3);
            }
            sw.Flush();
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// As an iterator, no code runs until enumeration starts. The using blocks and finally run
        /// when enumeration finishes or the enumerator is disposed.
        /// </summary>
        private static  IEnumerable<Tuple<Guid, string, string>> GetTagFileDetails(Guid xemlId, string connectionString)
        {
            using (SqlCommand cmd = new SqlCommand())
            using (SqlConnection cn = cmd.Connection = new SqlConnection(connectionString))
            {
                cmd.CommandText =
                    @"
with 
xemlpart as(
SELECT   distinct     tf.IntensityValue.FK_TagList as taglist
FROM            tf.IntensityValue
		INNER JOIN GC_Chromatogram ON tf.IntensityValue.FK_chromatogram = GC_Chromatogram.id AND tf.IntensityValue.FK_chromatogram = GC_Chromatogram.id
		INNER JOIN xeml.SampleMapping ON GC_Chromatogram.name = xeml.SampleMapping.Value
		INNER JOIN xeml.[Document] ON xeml.SampleMapping.FK_Document = xeml.[Document].Id
WHERE        (xeml.[Document].XemlId = @xemlId) AND (xeml.SampleMapping.SubKey = 'Chromatogram')
)
SELECT        taglist, tf.TagListFileInfo.name, tf.TagListFileInfo.value
FROM            xemlpart
		INNER JOIN tf.TagListFile ON xemlpart.taglist = tf.TagListFile.FK_TagList
		INNER JOIN tf.TagListFileInfo ON tf.TagListFile.id = tf.TagListFileInfo.FK_TagListFile AND tf.TagListFile.id = tf.TagListFileInfo.FK_TagListFile 
order by name;";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.AddWithValue("@xemlId", xemlId);
                try
                {
                    cmd.Connection.Open();
                    // Read uncommitted lets the query read rows that other transactions have not
                    // yet committed.
                    cmd.Transaction = cmd.Connection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
                    // SequentialAccess requires columns to be read in order, which the 0, 1, 2
                    // reads below keep. CloseConnection closes the connection when the reader is
                    // disposed.
                    using (var dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection | System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.SingleResult))
                    {
                        while (dr.Read())
                        {
                            // GetString throws if a name or value is NULL, which ends the
                            // enumeration.
                            yield return new Tuple<Guid, string, string>(dr.GetGuid(0), dr.GetString(1), dr.GetString(2));
                        }
                    }
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
        }
    }
}
