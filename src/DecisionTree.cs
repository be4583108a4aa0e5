/*
 * Bundles a named decision tree with its data source, factor set, decision model and the
 * conclusion used when the model matches nothing. All of these are loaded from and saved to one
 * DecisionTree XML element. Analy fetches one well's table from the data item the factor set
 * names, feeds each row to the factor set, and asks the model for conclusions from the resulting
 * factors. Each conclusion is copied with that row's depth, or its top and bottom depths.
 * AttachProject must run before Analy; otherwise the data item has no project and Analy returns an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using BELNEZA.DecisionTree;
using BELNEZAProjectManage;
using BELNEZA.DataInterface.DataModel;


namespace BELNEZA.DecisonAnaly
{
    public class DecisionTree
    {
        /// <summary>
        /// 决策树的名称
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        private string m_name = "";

        /// <summary>
        /// 决策树的别名
        /// </summary>
        public string Alias
        {
            get { return m_alias; }
            set { m_alias = value; }
        }
        private string m_alias = "";

        /// <summary>
        /// 决策树的数据源
        /// </summary>
        public DataSource DataSource
        {
            get { return m_dataSource; }
        }
        private DataSource m_dataSource = new DataSource();

        /// <summary>
        /// 决策树的因子集
        /// </summary>
        public FactorSet FactorSet
        {
            get { return m_factorSet; }
        }
        private FactorSet m_factorSet = new FactorSet();

        /// <summary>
        /// 决策树的模型
        /// </summary>
        public DecisionModel DecisionModel
        {
            get { return m_decisionModel; }
        }
        private DecisionModel m_decisionModel = new DecisionModel();

        /// <summary>
        /// 未匹配上树节点的结论
        /// </summary>
        public string UnMatchConclusion
        {
            get { return m_unMatchConclusion; }
            set { m_unMatchConclusion = value; }
        }
        /// <summary>
        /// This default applies until InitByConfig reads un_match_conclusion. The setter does not
        /// update m_unMatchDecCon, which keeps the text from the last InitByConfig.
        /// </summary>
        private string m_unMatchConclusion = "无结论";

        /// <summary>
        /// 构建的决策树实体，需要被保存的数据项
        /// </summary>
        public Dictionary<string, DataItem> outItemMap
        {
            // This is the same dictionary as DataSource.outItemMap, not a copy.
            get { return m_dataSource.outItemMap; }
        }

        /// <summary>
        /// 未匹配上结论的决策树节点实体
        /// </summary>
        private DecisonConclusion m_unMatchDecCon = new DecisonConclusion(); 

        public DecisionTree()
        { 

        }

        /// <summary>
        /// 通过配置文件初始化决策树模型
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InitByConfig(XmlNode node)
        {
            // The name, alias and un_match_conclusion attributes must all be present. The
            // unmatched conclusion built below has empty item and column names.
            if (!node.Name.Equals("DecisionTree"))
            {
                return false;
            }
            m_name = node.Attributes["name"].Value; 
            m_alias = node.Attributes["alias"].Value;
            m_unMatchConclusion = node.Attributes["un_match_conclusion"].Value; 

            m_unMatchDecCon.SaveDataColumn = "";
            m_unMatchDecCon.SaveDataItem = "";
            m_unMatchDecCon.Conclusion = m_unMatchConclusion; 

            // Child elements are matched by name in any order, and unknown children are ignored. A
            // repeated child initialises the same object again, and the children's own results are
            // not checked, so the method returns true once the element name matches.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name.Equals("DataSource"))
                {
                    m_dataSource.InitByConfig(childNode); 
                }
                else if (childNode.Name.Equals("FactorSet"))
                {
                    m_factorSet.InitByConfig(childNode); 
                }
                else if (childNode.Name.Equals("DecisionModel"))
                {
                    m_decisionModel.InitByConfig(childNode); 
                }
            }
            return true;
        }

        /// <summary>
        /// 生成配置文件中的决策树节点，包含三个子节点
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public XmlNode CreateNode(XmlDocument xmlDoc)
        {
            XmlElement xmlTree = xmlDoc.CreateElement("DecisionTree");
            XmlAttribute attrName = xmlDoc.CreateAttribute("name");
            attrName.InnerText = m_name; 
            XmlAttribute attrAlias = xmlDoc.CreateAttribute("alias");
            attrAlias.InnerText = m_alias;
            XmlAttribute attrUnMatchCon = xmlDoc.CreateAttribute("un_match_conclusion"); 
            attrUnMatchCon.InnerText = m_unMatchConclusion;

            xmlTree.Attributes.Append(attrName);
            xmlTree.Attributes.Append(attrAlias);
            xmlTree.Attributes.Append(attrUnMatchCon);

            // Children are always written in the order DataSource, FactorSet, DecisionModel,
            // although InitByConfig accepts them in any order.
            XmlNode dataSrcNode = m_dataSource.CreateNode(xmlDoc);
            XmlNode factorNode = m_factorSet.CreateNode(xmlDoc);
            XmlNode decisonNode = m_decisionModel.CreateNode(xmlDoc);
            xmlTree.AppendChild(dataSrcNode);
            xmlTree.AppendChild(factorNode);
            xmlTree.AppendChild(decisonNode);

            return xmlTree; 
        }

        /// <summary>
        /// 将决策树绑定到指定项目上
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool AttachProject(BELNEZAProject project)
        {
            // Only the data source and its items receive the project.
            m_dataSource.AttachProject(project); 
            return true; 
        }

        /// <summary>
        /// 使用决策树给某口井生成解释结论
        /// </summary>
        /// <param name="wellCode"></param>
        /// <returns></returns>
        public List<DecisonConclusion> Analy(string wellCode)
        {
            List<DecisonConclusion> conclusions = new List<DecisonConclusion>(); 

            // The factor set names the item that drives the analysis. If that item is missing, or
            // it has no table for this well, the result is an empty list rather than null.
            DataItem depDataItem = m_dataSource.GetDataItem(m_factorSet.AccordingAsDataItem);
            if (depDataItem == null)
            {
                return conclusions; 
            }
            // This call also caches the item's depth column names, so the GetDepth, GetTopDepth
            // and GetBottomDepth calls below depend on it running first.
            DataTable tab = depDataItem.GetDataSource(wellCode);
            if (tab == null)
            {
                return conclusions;
            }

            foreach (DataRow row in tab.Rows)
            {
                // Rows for which Calculate returns false produce no conclusions. For rows it
                // accepts, Do receives m_factorSet.Factors as they stand after that Calculate
                // call.
                if (m_factorSet.Calculate(row))
                {
                    List<DecisonConclusion> decisonList = m_decisionModel.Do(m_factorSet.Factors); 
                    if (decisonList.Count == 0)
                    {
                        // With no match, the shared m_unMatchDecCon is used, so every accepted row
                        // yields at least one conclusion.
                        decisonList.Add(m_unMatchDecCon); 
                    }
                    if (depDataItem.IsDepthType())
                    {
                        foreach (DecisonConclusion conclusion in decisonList)
                        {
                            // Fresh copies carry this row's position and leave the model's objects
                            // and m_unMatchDecCon unchanged. For example, a row at depth 1520.25
                            // with two matching conclusions adds two entries, both with Dep
                            // 1520.25 and isDep true.
                            DecisonConclusion copy = new DecisonConclusion();
                            copy.Dep = depDataItem.GetDepth(row);
                            copy.isDep = true;
                            copy.isRange = false;
                            copy.SaveDataColumn = conclusion.SaveDataColumn;
                            copy.SaveDataItem = conclusion.SaveDataItem;
                            copy.Conclusion = conclusion.Conclusion;
                            conclusions.Add(copy); 
                        }
                    }
                    else if (depDataItem.IsRangeType())
                    {
                        foreach (DecisonConclusion conclusion in decisonList)
                        {
                            DecisonConclusion copy = new DecisonConclusion();
                            // Range rows give each copy both bounds, for example top 1200 and
                            // bottom 1210.5, with isRange true. An item of Unknow sub type never
                            // reaches here, because it returns no table.
                            copy.TopDep = depDataItem.GetTopDepth(row);
                            copy.BotDep = depDataItem.GetBottomDepth(row);
                            copy.isDep = false;
                            copy.isRange = true;
                            copy.SaveDataColumn = conclusion.SaveDataColumn;
                            copy.SaveDataItem = conclusion.SaveDataItem;
                            copy.Conclusion = conclusion.Conclusion;
                            conclusions.Add(copy); 
                        }
                    }
                }
            }
            return conclusions; 
        }

        /// <summary>
        /// 获取决策树中数据源在井中的对应 数据表的结果
        /// </summary>
        /// <param name="wellName"></param>
        /// <returns></returns>
        private Dictionary<string, DataTable> GetDataTableMap(string wellName)
        {
            // Items without a table for this well are left out, so the map holds only tables that
            // exist. Keys cannot collide because they are the data source's own keys.
            Dictionary<string, DataTable> tableMap = new Dictionary<string, DataTable>();
            foreach (DataItem item in m_dataSource.outItemMap.Values)
            {
                DataTable tab = item.GetDataSource(wellName);
                if (tab != null)
                {
                    tableMap.Add(item.Name, tab); 
                }
            }
            return tableMap; 
        }
    }
}
