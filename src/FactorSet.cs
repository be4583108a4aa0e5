/*
 * Reads which data item drives a tree and which of its columns are factors, then turns one row of
 * that item into factor values. Calculate clears and refills the single Factors dictionary for
 * each row. It must therefore run before Factors is read, and the dictionary only ever holds the
 * last row's values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace BELNEZA.DecisionTree
{
    /// <summary>
    /// The factors of one decision tree: the columns read from each row of the data item named by
    /// AccordingAsDataItem.
    /// </summary>
    public class FactorSet
    {
        /// <summary>
        /// 因子所依据的数据项名称，其数据行驱动决策树的分析
        /// </summary>
        public string AccordingAsDataItem
        {
            get { return m_accordingAsDataItem; }
        }
        private string m_accordingAsDataItem = "";

        /// <summary>
        /// 当前数据行的因子值，Key为因子名称
        /// </summary>
        public Dictionary<string, double> Factors
        {
            // Returns the same dictionary every time, so a caller holding it sees it change on the
            // next Calculate.
            get { return m_factors; }
        }
        private Dictionary<string, double> m_factors = new Dictionary<string, double>();

        /// <summary>
        /// 因子名称，即数据行中的列名
        /// </summary>
        private List<string> m_factorNameList = new List<string>();

        public FactorSet()
        {

        }

        /// <summary>
        /// 通过配置文件初始化因子集
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InitByConfig(XmlNode node)
        {
            if (!node.Name.Equals("FactorSet"))
            {
                return false;
            }
            // according_as is required; without it this line throws.
            m_accordingAsDataItem = node.Attributes["according_as"].Value;
            foreach (XmlNode factorNode in node.ChildNodes)
            {
                if (factorNode.Name.Equals("Factor"))
                {
                    // Other child elements are ignored; duplicate names are kept and later
                    // overwrite the same key.
                    m_factorNameList.Add(factorNode.Attributes["name"].Value);
                }
            }
            return true;
        }

        public XmlNode CreateNode(XmlDocument xmlDoc)
        {
            XmlElement xmlFactorSet = xmlDoc.CreateElement("FactorSet");
            XmlAttribute attrAccordingAs = xmlDoc.CreateAttribute("according_as");
            attrAccordingAs.InnerText = m_accordingAsDataItem;
            xmlFactorSet.Attributes.Append(attrAccordingAs);
            foreach (string factorName in m_factorNameList)
            {
                XmlElement xmlFactor = xmlDoc.CreateElement("Factor");
                XmlAttribute attrName = xmlDoc.CreateAttribute("name");
                attrName.InnerText = factorName;
                xmlFactor.Attributes.Append(attrName);
                xmlFactorSet.AppendChild(xmlFactor);
            }
            return xmlFactorSet;
        }

        /// <summary>
        /// 从数据行中计算各因子的值，若某因子的列不存在或为空，则返回false
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool Calculate(DataRow row)
        {
            // Clearing first keeps the previous row's values out. After a false return, the
            // dictionary holds only the factors read before the failing one.
            m_factors.Clear();
            foreach (string factorName in m_factorNameList)
            {
                // An empty cell gives false, as the 1001.5 row with no GR does in the tests.
                if (!row.Table.Columns.Contains(factorName) || row.IsNull(factorName))
                {
                    return false;
                }
                m_factors[factorName] = Convert.ToDouble(row[factorName]);
            }
            return true;
        }
    }
}
