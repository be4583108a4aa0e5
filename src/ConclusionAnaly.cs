/*
 * Holds every decision tree read from one XML configuration file, keyed by tree name, and runs a
 * chosen tree over a list of wells. InitByConfig turns the root element's children into
 * DecisionTree objects, and SaveToConfig writes the same map back as a fresh document. Analy binds
 * every tree to a project, then asks the named tree for each well's conclusions. Each time Analy
 * finds the named tree, DecisonResult is replaced as a whole with that run's map.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BELNEZAProjectManage;
using BELNEZA.DecisionTree;
using BELNEZA.DataInterface.DataModel;
using System.ComponentModel;

namespace BELNEZA.DecisonAnaly
{
    public class ConclusionAnaly
    {
        private string m_lastErr = "";

        [DisplayName("决策树的Key - 树名称，value - 树的内容")]
        public Dictionary<string, DecisionTree> DecisionMap
        {
            // Returns the live dictionary, so callers that add or remove trees change what
            // SaveToConfig writes and what Analy can find.
            get { return m_decisionMap; }
        }
        private Dictionary<string, DecisionTree> m_decisionMap = new Dictionary<string, DecisionTree>();

        [DisplayName("决策树的结论Key - 井名，value - 结论内容")]
        public Dictionary<string, List<DecisonConclusion>> DecisonResult
        {
            get { return m_decisonResult; }
        }

        private Dictionary<string, List<DecisonConclusion>> m_decisonResult = new Dictionary<string, List<DecisonConclusion>>();       

        public ConclusionAnaly()
        {

        }

        /// <summary>
        /// 加载解释结论分析设置的配置文件，若不能加载配置信息，则返回错误
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool InitByConfig(string filePath)
        {
            // A missing file returns false without touching m_decisionMap or m_lastErr.
            if (!File.Exists(filePath))
            {
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, Load does not fetch external resources that the file refers
            // to, such as a DTD.
            xmlDoc.XmlResolver = null;
            XmlElement root = null;
            // Whatever Load throws, such as IOException or XmlException for a malformed file, is
            // turned into a false result here.
            try
            {
                xmlDoc.Load(filePath);
                root = xmlDoc.DocumentElement;
            }
            catch (System.Exception e)
            {
                return returnErr(e.Message);                
            }
            // Children that DecisionTree.InitByConfig rejects are skipped silently, for example
            // elements of another name or comment nodes. Trees are added on top of whatever the
            // map already holds, so a tree name already present, from this file or an earlier
            // call, makes Add throw.
            foreach (XmlNode node in root.ChildNodes)
            {                
                DecisionTree tree = new DecisionTree();
                if (tree.InitByConfig(node))
                {
                    m_decisionMap.Add(tree.Name, tree);
                }                
            }
            return true;
        }

        /// <summary>
        /// 将程序保存的参数配置信息及决策树信息保存至相应文件中
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool SaveToConfig(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            if (File.Exists(filePath))
            {
                xmlDoc.Load(filePath); 
                // RemoveAll clears the loaded content, so the file is rewritten entirely from
                // m_decisionMap rather than merged; because of the Load before it, an existing
                // file must still parse.
                xmlDoc.RemoveAll(); 
            }
            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmldecl);

            XmlElement root = xmlDoc.CreateElement("root");
            // Null entries are skipped rather than written as empty elements.
            foreach (KeyValuePair<string, DecisionTree> pair in m_decisionMap)
            { 
                if (pair.Value != null)
                {
                    XmlNode node = pair.Value.CreateNode(xmlDoc);
                    root.AppendChild(node);
                }
            }
            xmlDoc.AppendChild(root);
            xmlDoc.Save(filePath);
            return true;
        }

        /// <summary>
        /// 使用选中的决策树，根据指定的井列表生成解释结论情况
        /// </summary>
        /// <param name="wellList"></param>
        /// <param name="decisionTreeName"></param>
        /// <returns></returns>
        public Dictionary<string, List<DecisonConclusion>> Analy(List<string> wellList, string decisionTreeName, BELNEZAProject project)
        {
            // Every tree is bound to the project, not just the selected one, and this happens even
            // when the name is then not found.
            foreach (KeyValuePair<string, DecisionTree> pair in m_decisionMap)
            {
                pair.Value.AttachProject(project); 
            }

            Dictionary<string, List<DecisonConclusion>> wellConclusionMap = new Dictionary<string,List<DecisonConclusion>>();
            // An unknown tree name returns null and leaves DecisonResult as it was; a known name
            // with an empty well list returns an empty map.
            if (!m_decisionMap.ContainsKey(decisionTreeName))
            {
                return null;
            }
            DecisionTree tree = m_decisionMap[decisionTreeName];
            foreach (string wellName in wellList)
            {
                List<DecisonConclusion> conclusions = tree.Analy(wellName);
                // A well name listed twice makes Add throw, and DecisonResult is then not updated.
                wellConclusionMap.Add(wellName, conclusions);
            }
            m_decisonResult = wellConclusionMap;
            return wellConclusionMap;
        }

        private bool returnErr(string err)
        {
            m_lastErr = err; 
            return false;
        }
    }
}
