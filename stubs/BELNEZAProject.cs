// Stand-in for the host well-data platform's project class, which can't be had here. It holds only
// the members this library calls, over a project folder: each subfolder is a well, and each
// <item>.csv in it is that well's data item. Changes stay in memory.
using System.Collections.Generic;
using System.IO;
using BELNEZA.DataInterface.DataModel;

namespace BELNEZAProjectManage
{
    public class BELNEZAProject
    {
        /// <summary>
        /// Key (井名, 数据项名称), value the item's data
        /// </summary>
        private Dictionary<(string, string), DataList> m_dataMap = new Dictionary<(string, string), DataList>();

        public BELNEZAProject(string projectDir)
        {
            foreach (string wellDir in Directory.GetDirectories(projectDir))
            {
                foreach (string file in Directory.GetFiles(wellDir, "*.csv"))
                {
                    m_dataMap.Add((Path.GetFileName(wellDir), Path.GetFileNameWithoutExtension(file)),
                        new DataList(File.ReadAllLines(file)));
                }
            }
        }

        public void getWellDepthAndAlias(string itemName, ref string depthCol, ref string depthAlias)
        {
            depthCol = DataList.DepthCol;
            depthAlias = DataList.DepthCol;
        }

        public void getWellDepthRangeCol(string itemName, ref string topCol, ref string topAlias,
            ref string bottomCol, ref string bottomAlias)
        {
            topCol = DataList.TopCol;
            topAlias = DataList.TopCol;
            bottomCol = DataList.BottomCol;
            bottomAlias = DataList.BottomCol;
        }

        public ICurveList getWellDataCurve(string wellCode, string itemName)
        {
            return getWellData(wellCode, itemName);
        }

        public IPointList getWellDataPoint(string wellCode, string itemName)
        {
            return getWellData(wellCode, itemName);
        }

        public IRangeList getWellDataRange(string wellCode, string itemName)
        {
            return getWellData(wellCode, itemName);
        }

        private DataList getWellData(string wellCode, string itemName)
        {
            DataList dataList = null;
            m_dataMap.TryGetValue((wellCode, itemName), out dataList);
            return dataList;
        }
    }
}
