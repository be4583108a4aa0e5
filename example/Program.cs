/*
 * Runs one configured decision tree over the wells named on the command line and writes the
 * results back. Main loads the project folder from args[1] and the config from args[0]. It asks
 * ConclusionAnaly for the conclusions of tree args[2] on every well from args[3] on, prints them
 * well by well, calls SaveConclusions, then lists the rows of each data item the conclusions point
 * at. SaveConclusions walks the rows of the tree's source data item and passes each row, with the
 * conclusions at its depth, to the tree's data source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BELNEZAProjectManage;
using BELNEZA.DecisionTree;

namespace BELNEZA.DecisonAnaly.Example
{
    /// <summary>
    /// Does the host platform's part: loads the config, runs the chosen tree over the wells, prints
    /// the conclusions and saves them into the project.
    /// Usage: config.xml projectDir treeName well [well...]
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            BELNEZAProject project = new BELNEZAProject(args[1]);
            ConclusionAnaly analy = new ConclusionAnaly();
            if (!analy.InitByConfig(args[0]))
            {
                Console.WriteLine("Could not load the configuration file " + args[0]);
                return 1;
            }
            Dictionary<string, List<DecisonConclusion>> result =
                analy.Analy(new List<string>(args[3..]), args[2], project);
            if (result == null)
            {
                Console.WriteLine("No decision tree named " + args[2]);
                return 1;
            }
            DecisionTree tree = analy.DecisionMap[args[2]];
            foreach (KeyValuePair<string, List<DecisonConclusion>> pair in result)
            {
                Console.WriteLine("Well " + pair.Key + ":");
                List<string> savedItems = new List<string>();
                foreach (DecisonConclusion conclusion in pair.Value)
                {
                    // Point conclusions print their single depth and interval ones their bounds,
                    // e.g. 1000-1002.
                    string depth = conclusion.isDep ? conclusion.Dep.ToString() : conclusion.TopDep + "-" + conclusion.BotDep;
                    Console.WriteLine("  " + depth + "\t" + conclusion.Conclusion + "\t-> " +
                        conclusion.SaveDataItem + "." + conclusion.SaveDataColumn);
                    // Keeps each target item once, and only names the data source resolves, so the
                    // listing below can call GetDataItem without a null check.
                    if (tree.DataSource.GetDataItem(conclusion.SaveDataItem) != null && !savedItems.Contains(conclusion.SaveDataItem))
                    {
                        savedItems.Add(conclusion.SaveDataItem);
                    }
                }
                // Saving comes before the listing so the printed rows already include this well's
                // conclusions.
                SaveConclusions(tree, pair.Key, pair.Value);
                foreach (string itemName in savedItems)
                {
                    Console.WriteLine("  Saved rows of " + itemName + ":");
                    foreach (DataRow row in tree.DataSource.GetDataItem(itemName).GetDataSource(pair.Key).Rows)
                    {
                        Console.WriteLine("    " + string.Join(",", row.ItemArray));
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 将井的结论按源数据项的每一行保存至项目中
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="wellName"></param>
        /// <param name="conclusions"></param>
        public static void SaveConclusions(DecisionTree tree, string wellName, List<DecisonConclusion> conclusions)
        {
            DataItem srcItem = tree.DataSource.GetDataItem(tree.FactorSet.AccordingAsDataItem);
            DataTable tab = srcItem == null ? null : srcItem.GetDataSource(wellName);
            // With no source item, or no table for this well, nothing is saved and no error is
            // raised.
            if (tab == null)
            {
                return;
            }
            foreach (DataRow row in tab.Rows)
            {
                // Matches by exact double equality: a point conclusion needs Dep equal to the
                // row's depth, and an interval one needs both bounds equal. A row with no match
                // still gets a call, with an empty list.
                List<DecisonConclusion> rowConclusions = conclusions.FindAll(conclusion => conclusion.isDep
                    ? conclusion.Dep == srcItem.GetDepth(row)
                    : conclusion.TopDep == srcItem.GetTopDepth(row) && conclusion.BotDep == srcItem.GetBottomDepth(row));
                tree.DataSource.SaveConclusion(wellName, row, srcItem, rowConclusions);
            }
        }
    }
}
