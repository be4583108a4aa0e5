/*
 * Collects the DataItem objects a decision tree reads from and writes to, keyed by item name, and
 * routes analysis conclusions to the right item. InitByConfig builds the map from a DataSource
 * element, CreateNode writes it back, and AttachProject hands one project to every item.
 * SaveConclusion reads the depth, or the top and bottom depths, of a source row through the source
 * item. It then passes each conclusion to the item named in that conclusion's SaveDataItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using BELNEZAProjectManage;
using BELNEZA.DecisionTree;
using BELNEZA.DataInterface.DataModel;

namespace BELNEZA.DecisonAnaly
{
    public class DataSource : IEnumerable
    {
        /// <summary>
        /// 数据源中的数据项，
        /// Key为数据项的名称
        /// </summary>
        public Dictionary<string, DataItem> outItemMap
        {
            // Returns the live map, which DecisionTree also exposes as its own outItemMap.
            get { return m_dataItemMap; }
        }
        private Dictionary<string, DataItem> m_dataItemMap = new Dictionary<string, DataItem>();

        /// <summary>
        /// 数据源所依赖的项目
        /// </summary>
        private BELNEZAProject m_attachProject = null; 

        public DataSource()
        { 

        }

        /// <summary>
        /// 通过配置文件初始化数据源
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InitByConfig(XmlNode node)
        {
            if (!node.Name.Equals("DataSource"))
            {
                return false;
            }
            // Each accepted item gets the currently attached project, which is still null if
            // AttachProject has not run yet; a later AttachProject replaces it on every item. When
            // two items share a name, the first one read is kept and later ones are dropped.
            foreach (XmlNode itemNode in node.ChildNodes)
            {
                DataItem dataItem = new DataItem();
                if (dataItem.InitByConfig(itemNode))
                {
                    dataItem.Project = m_attachProject; 
                    if (!m_dataItemMap.ContainsKey(dataItem.Name))
                    {
                        m_dataItemMap.Add(dataItem.Name, dataItem); 
                    }
                }
            }
            return true;
        }

        public XmlNode CreateNode(XmlDocument xmlDoc)
        {
            XmlElement xmlSrc = xmlDoc.CreateElement("DataSource");
            foreach (KeyValuePair<string, DataItem> pair in m_dataItemMap)
            { 
                if (pair.Value != null)
                {
                    XmlNode node = pair.Value.CreateNode(xmlDoc);
                    xmlSrc.AppendChild(node); 
                }
            }
            return xmlSrc; 
        }

        /// <summary>
        /// 获取数据源中的数据项
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public DataItem GetDataItem(string itemName)
        {
            // An unknown name returns null instead of throwing, and DecisionTree.Analy checks for
            // that before fetching data.
            if (!m_dataItemMap.ContainsKey(itemName))
            {
                return null; 
            }
            return m_dataItemMap[itemName]; 
        }

        /// <summary>
        /// 将数据源绑定到项目
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool AttachProject(BELNEZAProject project)
        {
            m_attachProject = project; 
            foreach (KeyValuePair<string, DataItem> pair in m_dataItemMap)
            {
                pair.Value.Project = project; 
            }
            return true; 
        }

        /// <summary>
        /// 保存决策树分析后的结论
        /// </summary>
        /// <param name="wellName"></param>
        /// <param name="srcRow"></param>
        /// <param name="srcItem"></param>
        /// <param name="conclusion"></param>
        /// <returns></returns>
        public bool SaveConclusion(string wellName, DataRow srcRow, DataItem srcItem, List<DecisonConclusion> conclusion)
        {
            // The source item's sub type decides how positions are read from srcRow; an Unknow
            // item saves nothing and still returns true.
            if (srcItem.IsDepthType())
            {
                return SaveDepthConclusion(wellName, srcRow, srcItem, conclusion); 
            }
            else if (srcItem.IsRangeType())
            {
                return SaveRangeConclusion(wellName, srcRow, srcItem, conclusion);
            }
            return true;
        }

        #region 辅助功能函数

        /// <summary>
        /// 保存曲线、单点的结论
        /// </summary>
        /// <param name="wellName"></param>
        /// <param name="srcRow"></param>
        /// <param name="srcItem"></param>
        /// <param name="conclusionList"></param>
        /// <returns></returns>
        private bool SaveDepthConclusion(string wellName, DataRow srcRow, DataItem srcItem,
            List<DecisonConclusion> conclusionList)
        {
            // The depth is read once per row and shared by every conclusion in the list.
            double depthVal = srcItem.GetDepth(srcRow); 
            foreach (DecisonConclusion conclusion in conclusionList)
            {
                // Conclusions naming an item that is not in this map are skipped. The result of
                // each save is not checked, so the method returns true whatever was written.
                if (m_dataItemMap.ContainsKey(conclusion.SaveDataItem))
                {
                    m_dataItemMap[conclusion.SaveDataItem].SavePointConclusion(wellName, depthVal, conclusion); 
                }
            }
            return true; 
        }

        private bool SaveRangeConclusion(string wellName, DataRow srcRow, DataItem srcItem,
            List<DecisonConclusion> conclusionList)
        {
            // Both bounds are read once and reused for every conclusion, the same way
            // SaveDepthConclusion handles a single depth.
            double topVal = srcItem.GetTopDepth(srcRow);
            double bottomVal = srcItem.GetBottomDepth(srcRow);
            foreach (DecisonConclusion conclusion in conclusionList)
            {
                if (m_dataItemMap.ContainsKey(conclusion.SaveDataItem))
                {
                    m_dataItemMap[conclusion.SaveDataItem].SaveRangeConclusion(wellName, topVal, bottomVal, conclusion); 
                }
            }
            return true; 
        }
        #endregion



        #region IEnumerable 成员

        public IEnumerator GetEnumerator()
        {
            // The enumerator yields KeyValuePair<string, DataItem> entries, not DataItem objects,
            // so foreach loops over a DataSource must use that pair type.
            return m_dataItemMap.GetEnumerator(); 
        }

        #endregion
    }
}
