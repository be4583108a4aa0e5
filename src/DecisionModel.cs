/*
 * Builds a tree of range tests from XML, writes it back, and evaluates it for one set of factor
 * values. DecisionModel keeps the top-level nodes. Each DecisionNode compares one named factor
 * with an optional lower and upper bound. When the node holds, it contributes its conclusions and
 * then evaluates its children; when it fails, its whole subtree is skipped. Results therefore come
 * in depth-first config order, with a node's own conclusions before those of its children.
 * InitByConfig and CreateNode mirror each other, so saving a loaded model gives the same elements
 * back.
 */
using System.Collections.Generic;
using System.Xml;

namespace BELNEZA.DecisionTree
{
    /// <summary>
    /// The model of one decision tree: a tree of nodes that maps the factor values of a row to
    /// conclusions.
    /// </summary>
    public class DecisionModel
    {
        /// <summary>
        /// 模型的顶层节点
        /// </summary>
        private List<DecisionNode> m_nodeList = new List<DecisionNode>();

        public DecisionModel()
        {

        }

        /// <summary>
        /// 通过配置文件初始化决策树模型
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InitByConfig(XmlNode node)
        {
            // Any other element name leaves the model untouched and reports failure.
            if (!node.Name.Equals("DecisionModel"))
            {
                return false;
            }
            // Children that are not Node elements, including XML comments, fail
            // DecisionNode.InitByConfig and are skipped without error.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                DecisionNode decisionNode = new DecisionNode();
                if (decisionNode.InitByConfig(childNode))
                {
                    m_nodeList.Add(decisionNode);
                }
            }
            return true;
        }

        public XmlNode CreateNode(XmlDocument xmlDoc)
        {
            XmlElement xmlModel = xmlDoc.CreateElement("DecisionModel");
            // Nodes are written in stored order, which keeps evaluation order the same after a
            // reload.
            foreach (DecisionNode decisionNode in m_nodeList)
            {
                xmlModel.AppendChild(decisionNode.CreateNode(xmlDoc));
            }
            return xmlModel;
        }

        /// <summary>
        /// 根据因子值执行模型，返回所有成立节点的结论；空列表表示未匹配
        /// </summary>
        /// <param name="factors"></param>
        /// <returns></returns>
        public List<DecisonConclusion> Do(Dictionary<string, double> factors)
        {
            // A fresh list is made on each call; it stays empty when no top-level node holds.
            List<DecisonConclusion> conclusions = new List<DecisonConclusion>();
            foreach (DecisionNode decisionNode in m_nodeList)
            {
                decisionNode.Do(factors, conclusions);
            }
            return conclusions;
        }
    }

    /// <summary>
    /// One node of the model. It holds when its factor's value v has min &lt;= v and v &lt; max,
    /// each bound only where it is given.
    /// </summary>
    public class DecisionNode
    {
        private string m_factor = "";
        /// <summary>
        /// A null bound is open: no min means no lower limit, and no max means no upper limit.
        /// </summary>
        private double? m_min = null;
        private double? m_max = null;
        private List<DecisonConclusion> m_conclusionList = new List<DecisonConclusion>();
        private List<DecisionNode> m_nodeList = new List<DecisionNode>();

        /// <summary>
        /// 通过配置文件初始化节点，包括其结论及子节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InitByConfig(XmlNode node)
        {
            if (!node.Name.Equals("Node"))
            {
                return false;
            }
            // factor is required; a Node without it throws instead of returning false.
            m_factor = node.Attributes["factor"].Value;
            if (node.Attributes["min"] != null)
            {
                // XmlConvert parses the XML number form, independent of the current culture, and
                // throws on text that is not a number.
                m_min = XmlConvert.ToDouble(node.Attributes["min"].Value);
            }
            if (node.Attributes["max"] != null)
            {
                m_max = XmlConvert.ToDouble(node.Attributes["max"].Value);
            }
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name.Equals("Conclusion"))
                {
                    DecisonConclusion conclusion = new DecisonConclusion();
                    // Both save attributes are required on a Conclusion, and its inner text
                    // becomes the conclusion.
                    conclusion.SaveDataItem = childNode.Attributes["save_data_item"].Value;
                    conclusion.SaveDataColumn = childNode.Attributes["save_data_column"].Value;
                    conclusion.Conclusion = childNode.InnerText;
                    m_conclusionList.Add(conclusion);
                    continue;
                }
                // Any other child is tried as a nested Node and dropped if it is not one.
                DecisionNode decisionNode = new DecisionNode();
                if (decisionNode.InitByConfig(childNode))
                {
                    m_nodeList.Add(decisionNode);
                }
            }
            return true;
        }

        /// <summary>
        /// 生成配置文件中的节点，结论在前，子节点在后
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public XmlNode CreateNode(XmlDocument xmlDoc)
        {
            XmlElement xmlNode = xmlDoc.CreateElement("Node");
            XmlAttribute attrFactor = xmlDoc.CreateAttribute("factor");
            attrFactor.InnerText = m_factor;
            xmlNode.Attributes.Append(attrFactor);
            // Absent bounds are left out rather than written empty, so they stay open when read
            // back.
            if (m_min != null)
            {
                XmlAttribute attrMin = xmlDoc.CreateAttribute("min");
                attrMin.InnerText = XmlConvert.ToString(m_min.Value);
                xmlNode.Attributes.Append(attrMin);
            }
            if (m_max != null)
            {
                XmlAttribute attrMax = xmlDoc.CreateAttribute("max");
                attrMax.InnerText = XmlConvert.ToString(m_max.Value);
                xmlNode.Attributes.Append(attrMax);
            }
            // Conclusions go before child nodes whatever their order in the source file;
            // evaluation adds a node's conclusions first anyway, so results keep their order.
            foreach (DecisonConclusion conclusion in m_conclusionList)
            {
                XmlElement xmlConclusion = xmlDoc.CreateElement("Conclusion");
                XmlAttribute attrItem = xmlDoc.CreateAttribute("save_data_item");
                attrItem.InnerText = conclusion.SaveDataItem;
                xmlConclusion.Attributes.Append(attrItem);
                XmlAttribute attrColumn = xmlDoc.CreateAttribute("save_data_column");
                attrColumn.InnerText = conclusion.SaveDataColumn;
                xmlConclusion.Attributes.Append(attrColumn);
                xmlConclusion.InnerText = conclusion.Conclusion;
                xmlNode.AppendChild(xmlConclusion);
            }
            foreach (DecisionNode decisionNode in m_nodeList)
            {
                xmlNode.AppendChild(decisionNode.CreateNode(xmlDoc));
            }
            return xmlNode;
        }

        /// <summary>
        /// 若节点成立，加入其结论，再执行其子节点；不成立则其下均不加入
        /// </summary>
        /// <param name="factors"></param>
        /// <param name="conclusions"></param>
        public void Do(Dictionary<string, double> factors, List<DecisonConclusion> conclusions)
        {
            // A row without this factor fails the node and its whole subtree.
            if (!factors.ContainsKey(m_factor))
            {
                return;
            }
            double val = factors[m_factor];
            // The range is half-open: with min=20 and max=60, a value of 20 holds and 60 fails. A
            // NaN value fails neither comparison, so it holds.
            if ((m_min != null && val < m_min.Value) || (m_max != null && val >= m_max.Value))
            {
                return;
            }
            // AddRange puts this node's own DecisonConclusion instances into the list, not copies,
            // so every evaluation that matches the node shares them.
            conclusions.AddRange(m_conclusionList);
            foreach (DecisionNode decisionNode in m_nodeList)
            {
                decisionNode.Do(factors, conclusions);
            }
        }
    }
}
