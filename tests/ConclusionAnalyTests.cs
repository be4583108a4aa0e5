/*
 * xUnit tests that drive ConclusionAnaly against the example's config.xml and project folder. Each
 * test loads its own ConclusionAnaly and project, except the saving test. That test shares one
 * project between both trees, so their saved rows land in the same place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using BELNEZAProjectManage;
using BELNEZA.DecisionTree;
using BELNEZA.DecisonAnaly.Example;
using Xunit;

namespace BELNEZA.DecisonAnaly.Tests
{
    /// <summary>
    /// Each job through ConclusionAnaly as the example joins it, on the example's config and project.
    /// </summary>
    public class ConclusionAnalyTests
    {
        /// <summary>
        /// Resolved four levels up from the test binary's folder, so the tests depend on that build
        /// layout.
        /// </summary>
        private static readonly string ExampleDir = Path.Combine(AppContext.BaseDirectory, "../../../../example");
        private static readonly string ConfigPath = Path.Combine(ExampleDir, "config.xml");

        private static ConclusionAnaly Load()
        {
            ConclusionAnaly analy = new ConclusionAnaly();
            Assert.True(analy.InitByConfig(ConfigPath));
            return analy;
        }

        private static BELNEZAProject Project()
        {
            return new BELNEZAProject(Path.Combine(ExampleDir, "project"));
        }

        private static string OuterXml(string path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            return xmlDoc.OuterXml;
        }

        [Fact]
        public void ConfigLoadsSavesTheSameAndRejectsMissingOrMalformedFiles()
        {
            ConclusionAnaly analy = Load();
            // Equal on the key sequence also checks that the trees keep config order.
            Assert.Equal(new[] { "lith", "zone" }, analy.DecisionMap.Keys);

            string tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                Assert.True(analy.SaveToConfig(tmp));
                // Comparing the OuterXml of both files checks that saving a loaded config gives
                // the same document.
                Assert.Equal(OuterXml(ConfigPath), OuterXml(tmp));

                // Truncated XML must make InitByConfig return false rather than throw; the
                // missing-file case below checks the same.
                File.WriteAllText(tmp, "<root><DecisionTree>");
                Assert.False(new ConclusionAnaly().InitByConfig(tmp));
            }
            finally
            {
                File.Delete(tmp);
            }
            Assert.False(new ConclusionAnaly().InitByConfig(Path.Combine(ExampleDir, "missing.xml")));
        }

        [Fact]
        public void CurveTreeGivesConclusionsAtDepths()
        {
            ConclusionAnaly analy = Load();
            Dictionary<string, List<DecisonConclusion>> result = analy.Analy(new List<string> { "W1" }, "lith", Project());

            // GR=RT=20 at 1000 holds min=20, not max=20; GR=60 at 1001 holds min=60 only, so the
            // nodes under max=60 are not tried; 1001.5 has an empty GR; GR=200 matches no node.
            Assert.Equal(new[] { "1000 油层 LITH", "1000.5 水层 LITH", "1001 泥岩 LITH", "1002 未识别 " },
                result["W1"].Select(c => c.isDep && !c.isRange
                    ? c.Dep + " " + c.Conclusion + " " + c.SaveDataItem : "not a depth"));
            // Analy also keeps its last result as DecisonResult, the same instance it returns.
            Assert.Same(result, analy.DecisonResult);
            // An unknown tree name gives null, not an empty dictionary.
            Assert.Null(analy.Analy(new List<string> { "W1" }, "nope", Project()));
        }

        [Fact]
        public void RangeTreeGivesConclusionsOverIntervals()
        {
            Dictionary<string, List<DecisonConclusion>> result = Load().Analy(new List<string> { "W1" }, "zone", Project());

            // Every conclusion here must be an interval one with isDep unset, one per interval in
            // row order.
            Assert.Equal(new[] { "1000-1002 油层", "1002-1004 水层", "1004-1006 无结论" },
                result["W1"].Select(c => c.isRange && !c.isDep ? c.TopDep + "-" + c.BotDep + " " + c.Conclusion : "not a range"));
        }

        [Fact]
        public void SavedConclusionsReachThePointAndRangeItems()
        {
            ConclusionAnaly analy = Load();
            BELNEZAProject project = Project();
            foreach (string treeName in new[] { "lith", "zone" })
            {
                Dictionary<string, List<DecisonConclusion>> result = analy.Analy(new List<string> { "W1" }, treeName, project);
                // Saves through Program.SaveConclusions, so the test covers the example's join of
                // conclusions to rows.
                Program.SaveConclusions(analy.DecisionMap[treeName], "W1", result["W1"]);
            }

            // The 1002 conclusion, whose item is empty, adds no LITH row, and no RESULT row is
            // expected for 1004-1006.
            Assert.Equal(new[] { "1000,油层", "1000.5,水层", "1001,泥岩" }, Rows(project.getWellDataPoint("W1", "LITH").getTable()));
            Assert.Equal(new[] { "1000,1002,油层", "1002,1004,水层" }, Rows(project.getWellDataRange("W1", "RESULT").getTable()));
        }

        private static IEnumerable<string> Rows(DataTable tab)
        {
            // Gives one comma-joined string per row in table order, so both row order and column
            // values are checked.
            return tab.Rows.Cast<DataRow>().Select(row => string.Join(",", row.ItemArray));
        }
    }
}
