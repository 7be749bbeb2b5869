/*
 * Builds the HTML report for the example document with HtmlReportCtrl and checks the files it
 * writes to the XemlReport folder under the temp path. The first test loads the example, runs
 * GenerateReport and checks the busy events and the written images and stylesheet. It then cuts
 * each section's table out of report.htm with Table and compares the rows, and finally blanks one
 * ontology's location and reports again. The second test calls GenerateReport without any Setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using EvveRen;
using Xeml.Document;
using Xunit;

namespace Xeml.Tests.EvveRen
{
    public class ReportTests
    {
        /// <summary>
        /// The folder is fixed, so the second GenerateReport in the first test writes over the
        /// report.htm the earlier call left there.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "XemlReport");

        /// <summary>
        /// The cells of the table that follows the heading, row by row, joined by "|".
        /// </summary>
        private static List<string> Table(string html, string heading)
        {
            // The search starts at the heading and stops at the first </table> after it; a missing
            // heading makes IndexOf return -1 and Substring throw. Header cells (th) are kept, so
            // the first row holds the column names. Singleline lets a cell span lines, and the
            // lazy .*? ends each match at its own closing tag.
            string rest = html.Substring(html.IndexOf("<h2>" + heading + "</h2>"));
            string table = rest.Substring(0, rest.IndexOf("</table>"));
            List<string> rows = new List<string>();
            foreach (Match row in Regex.Matches(table, "<tr>(.*?)</tr>", RegexOptions.Singleline))
            {
                List<string> cells = new List<string>();
                foreach (Match cell in Regex.Matches(row.Groups[1].Value, "<t[dh]>(.*?)</t[dh]>", RegexOptions.Singleline))
                    cells.Add(cell.Groups[1].Value);
                rows.Add(string.Join("|", cells));
            }
            return rows;
        }

        [Fact]
        public void ReportOfTheExampleDocumentHoldsItsHeaderResourcesVariablesMaterialsAndSchedule()
        {
            XemlDocument doc = XemlDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", "drought-and-cold.xeml"));
            HtmlReportCtrl report = new HtmlReportCtrl();
            List<string> busy = new List<string>();
            // Events are recorded in order, so the assert below proves exactly one start followed
            // by one end for one report.
            report.BackgroundWorkStarted += (s, e) => busy.Add("start");
            report.BackgroundWorkEnded += (s, e) => busy.Add("end");
            report.Setup(doc);
            report.GenerateReport();

            Assert.Equal(new[] { "start", "end" }, busy);
            // The images and the stylesheet the page refers to are written beside report.htm.
            foreach (string file in new[] { "index_r1_c1.gif", "background_blue.jpg", "spacer.gif", "tdbackground.jpg", "styles_blue.css" })
                Assert.True(File.Exists(Path.Combine(Folder, file)), file);
            string html = File.ReadAllText(Path.Combine(Folder, "report.htm"));
            // No $xeml_ placeholder may remain once the template is filled.
            Assert.DoesNotContain("$xeml_", html);
            Assert.Contains("<h1>Drought and cold on Arabidopsis</h1>", html);
            Assert.Contains("Ana Example", html);
            Assert.Contains("Plant Physiology Lab", html);
            Assert.Contains("ana@institute.example", html);
            Assert.Contains("Monday, March 4, 2024 8:00:00 AM", html);
            Assert.Contains("Samples: 5", html);
            Assert.Contains("Observation points: 4", html);

            // Locations as resolved against the document's folder; long ones broken at a slash.
            string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "ontologies") + Path.DirectorySeparatorChar;
            // Long locations are broken with <br/> at a slash, so the tags are removed before the
            // paths are compared; the header row comes first.
            Assert.Equal(new[] { "Alias|NameSpace|Ontology", "XEO|environment|" + stubs + "environment.obo", "PS|plant_structure|" + stubs + "plant-structure.obo" },
                Table(html, "Ontologies").ConvertAll(r => r.Replace("<br/>", "")));
            Assert.Equal(new[] { "NameSpaceAlias|Variable|TermId", "XEO|air temperature|XEO:0000101", "XEO|light intensity|XEO:0000111", "XEO|watering regime|XEO:0000121" },
                Table(html, "Variables"));
            // Times after zero, of all stories: the cold story's day 3 and the drought split's day 7.
            Assert.Equal(new[] { "NameSpaceAlias|Variable|TermId|Changed at", "XEO|air temperature|XEO:0000101|3.00:00:00,7.00:00:00,14.00:00:00", "XEO|watering regime|XEO:0000121|7.00:00:00" },
                Table(html, "Variables changing over time"));
            Assert.Equal(new[] { "NameSpaceAlias|Material|TermId", "PS|leaf|PS:0000004", "PS|root|PS:0000005" }, Table(html, "Material"));
            // Day 14 of the control story and of its drought split share one row.
            Assert.Equal(new[] { "Date|Time|Duration|#Individuals", "Saturday, March 9, 2024|8:00:00 AM|00:10:00|1", "Monday, March 11, 2024|8:00:00 AM|00:20:00|2", "Monday, March 18, 2024|8:00:00 AM|00:20:00|2" },
                Table(html, "Observation schedule"));

            // An ontology whose location is empty is listed with an empty cell.
            doc.DocumentResources.OrganismStructureOntologyHandler[0].Location = "";
            // The third row, the PS ontology, is read from the regenerated page and ends in an
            // empty location cell.
            report.GenerateReport();
            Assert.Equal("PS|plant_structure|", Table(File.ReadAllText(Path.Combine(Folder, "report.htm")), "Ontologies")[2]);
        }

        /// <summary>
        /// Without Setup there is no document: BackgroundWorkEnded still fires once so a busy state
        /// can end, and the template is written, but no report.htm is.
        /// </summary>
        [Fact]
        public void WithoutADocumentNoReportIsWrittenButTheBusyStateEnds()
        {
            HtmlReportCtrl report = new HtmlReportCtrl();
            int ended = 0;
            report.BackgroundWorkEnded += (s, e) => ended++;
            report.GenerateReport();
            Assert.Equal(1, ended);
            Assert.True(File.Exists(Path.Combine(Folder, "report_template.htm")));
            Assert.False(File.Exists(Path.Combine(Folder, "report.htm")));
        }
    }
}
