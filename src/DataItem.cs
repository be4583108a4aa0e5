/*
 * Describes one named data item of a well, read from and written to a DataItem XML element, and
 * fetches that item's table for a given well from an attached project. The type attribute decides
 * whether a table can be fetched at all. The sub_type attribute chooses between curve, point and
 * range access, and between reading one depth or a top and bottom depth. GetDataSource must run
 * before GetDepth, GetTopDepth or GetBottomDepth, because only it fills the column names those
 * readers index rows by. The Save methods write one conclusion value into the project's point or
 * range list for a well.
 */
using System;
using System.Xml;
using System.Data;
using BELNEZAProjectManage;
using BELNEZA.DecisionTree;
using BELNEZA.DataInterface.DataModel;

namespace BELNEZA.DecisonAnaly
{
    public class DataItem
    {
        /// <summary>
        /// m_name is the key used both in DataSource's map and in every project lookup; m_itemName
        /// is the element's inner text and is only carried through load and save.
        /// </summary>
        private string m_name = "";
        private string m_alias = "";
        private string m_itemName = "";

        /// <summary>
        /// These column names are filled by GetDataSource through ref arguments and stay empty
        /// until then; the Get*Depth readers index rows with them.
        /// </summary>
        private string m_depthCol = "";
        private string m_topDepthCol = "";
        private string m_bottomDepthCol = "";

        /// <summary>
        /// 数据项的类型，class DataType
        /// </summary>
        public DataType DataType
        {
            get { return m_dataType; }
        }
        private DataType m_dataType = DataType.Unknow;
        
        /// <summary>
        /// 数据项的数据类型，class DataSubType，原表则是 曲线，单点和井段
        /// </summary>
        public DataSubType DataSubType
        {
            get { return m_subType; }
        }
        private DataSubType m_subType = DataSubType.Unknow;

        /// <summary>
        /// 依附的项目
        /// </summary>
        public BELNEZAProject Project
        {
            get { return m_attachProject; }
            // DataSource assigns this when items are loaded and again in AttachProject; while it
            // is null, GetDataSource returns null and the Save methods return false.
            set { m_attachProject = value; }
        }
        private BELNEZAProject m_attachProject = null; 

        public string Name
        {
            get { return m_name; }
        }

        public DataItem()
        { 
            
        }

        /// <summary>
        /// 通过配置文件初始化该数据项
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool InitByConfig(XmlNode node)
        {
            // Elements of any other name, including comment and whitespace nodes, return false so
            // the caller skips them. The name, alias, type and sub_type attributes must all be
            // present, since a missing one makes the attribute indexer return null and .Value
            // throw.
            if (!node.Name.Equals("DataItem"))
            {
                return false;
            }
            m_name = node.Attributes["name"].Value;
            m_alias = node.Attributes["alias"].Value;
            m_itemName = node.InnerText;
            m_dataType = DataType.Unknow; 

            // Matching is exact and case-sensitive; any other text, for example "dataplatform",
            // leaves the type Unknow.
            if (node.Attributes["type"].Value.Equals("DataPlatform"))
            {
                m_dataType = DataType.DataPlatform;
            }
            else if (node.Attributes["type"].Value.Equals("DataTable"))
            {
                m_dataType = DataType.DataTable;
            }

            m_subType = DataSubType.Unknow;
            if (node.Attributes["sub_type"].Value.Equals("Point"))
            {
                m_subType = DataSubType.Point;
            }
            else if (node.Attributes["sub_type"].Value.Equals("Curve"))
            {
                m_subType = DataSubType.Curve;
            }
            else if (node.Attributes["sub_type"].Value.Equals("Range"))
            {
                m_subType = DataSubType.Range;
            }
            return true;
        }

        /// <summary>
        /// 保存配置信息到xml文件中，生成对应的节点
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public XmlNode CreateNode(XmlDocument xmlDoc)
        {
            XmlElement xmlItem = xmlDoc.CreateElement("DataItem");
            XmlAttribute attrName = xmlDoc.CreateAttribute("name");
            attrName.InnerText = m_name; 
            xmlItem.Attributes.Append(attrName);

            XmlAttribute attrAlias = xmlDoc.CreateAttribute("alias");
            attrAlias.InnerText = m_alias;
            xmlItem.Attributes.Append(attrAlias);

            XmlAttribute attrType = xmlDoc.CreateAttribute("type");
            // An Unknow type or sub type writes an empty attribute, which InitByConfig reads back
            // as Unknow, so saving and reloading keeps the item unchanged.
            if (m_dataType == DataType.DataPlatform)
            {
                attrType.InnerText = "DataPlatform"; 
            }
            else if (m_dataType == DataType.DataTable)
            {
                attrType.InnerText = "DataTable";              
            }
            xmlItem.Attributes.Append(attrType);

            XmlAttribute attrSubType = xmlDoc.CreateAttribute("sub_type");
            if (m_subType == DataSubType.Point)
            {
                attrSubType.InnerText = "Point";
            }
            else if (m_subType == DataSubType.Curve)
            {
                attrSubType.InnerText = "Curve";
            }
            else if (m_subType == DataSubType.Range)
            {
                attrSubType.InnerText = "Range";
            }
            xmlItem.Attributes.Append(attrSubType);

            xmlItem.InnerText = m_itemName; 
            return xmlItem; 
        }

        /// <summary>
        /// 获取指定井的数据源
        /// </summary>
        /// <param name="wellCode"></param>
        /// <returns></returns>
        public DataTable GetDataSource(string wellCode)
        {
            // Only DataPlatform items can produce a table; DataTable and Unknow types both end in
            // null.
            if (m_dataType == DataType.DataTable)
            {
                return null; 
            }
            else if (m_dataType == DataType.DataPlatform)
            {
                if (m_attachProject == null)
                {
                    return null;
                }
                string depthAlias = ""; 
                switch (m_subType)
                {
                    case DataSubType.Curve:
                        // The project maps the item name to its depth column, which is written
                        // into m_depthCol and kept for later GetDepth calls.
                        m_attachProject.getWellDepthAndAlias(m_name, ref m_depthCol, ref depthAlias);
                        ICurveList curList = m_attachProject.getWellDataCurve(wellCode, m_name);
                        if (curList != null)
                        {
                            // The depth column just looked up is passed along when the curve table
                            // is built.
                            return curList.getAllCurveData(m_depthCol);
                        }
                        break; 
                    case DataSubType.Point:
                        m_attachProject.getWellDepthAndAlias(m_name, ref m_depthCol, ref depthAlias); 
                        IPointList pointList = m_attachProject.getWellDataPoint(wellCode, m_name); 
                        if (pointList != null)
                        {
                            return pointList.getTable(); 
                        }
                        break;
                    case DataSubType.Range:
                        string topDepthAlias = "";
                        string bottomDepthAlias = ""; 
                        // Range items need two columns, top and bottom, and both are cached for
                        // GetTopDepth and GetBottomDepth.
                        m_attachProject.getWellDepthRangeCol(m_name, ref m_topDepthCol, ref topDepthAlias,
                            ref m_bottomDepthCol, ref bottomDepthAlias);
                        IRangeList ranList = m_attachProject.getWellDataRange(wellCode, m_name);
                        if (ranList != null)
                        {
                            return ranList.getTable(); 
                        }
                        break;
                    case DataSubType.Unknow:
                        return null;
                }
            }
            return null; 
        }

        /// <summary>
        /// 保存某个结论信息
        /// </summary>
        /// <param name="wellName"></param>
        /// <param name="depthVal"></param>
        /// <param name="conclusion"></param>
        /// <returns></returns>
        public bool SavePointConclusion(string wellName, double depthVal, DecisonConclusion conclusion)
        {
            // Only Point items accept depth conclusions, so a Curve item named as a save target
            // returns false even though IsDepthType accepts it.
            if (m_subType != DataSubType.Point)
            {
                return false;
            }
            
            if (m_attachProject == null)
            {
                return false;
            }

            IPointList pointList = m_attachProject.getWellDataPoint(wellName, m_name);
            if (pointList == null)
            {
                return false;
            }

            // Adds conclusion.Conclusion at depthVal under the column SaveDataColumn and returns
            // the point list's own result.
            return pointList.addPoint(depthVal, conclusion.SaveDataColumn, conclusion.Conclusion); 
        }

        /// <summary>
        /// 保存井段信息
        /// </summary>
        /// <param name="wellName"></param>
        /// <param name="topVal"></param>
        /// <param name="bottomVal"></param>
        /// <param name="conclusion"></param>
        /// <returns></returns>
        public bool SaveRangeConclusion(string wellName, double topVal, double bottomVal, DecisonConclusion conclusion)
        {
            // Works like SavePointConclusion but for Range items, adding one interval from topVal
            // to bottomVal.
            if (m_subType != DataSubType.Range)
            {
                return false;
            }
            
            if (m_attachProject == null)
            {
                return false;
            }

            IRangeList rangeList = m_attachProject.getWellDataRange(wellName, m_name);
            if (rangeList == null)
            {
                return false;
            }

            return rangeList.addRange(topVal, bottomVal, conclusion.SaveDataColumn, conclusion.Conclusion);
        }

        /// <summary>
        /// 根据深度类型的数据项，从数据源中获取该深度值
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public double GetDepth(DataRow row)
        {
            return Convert.ToDouble(row[m_depthCol]);
        }

        /// <summary>
        /// 根据井段类型的数据项，从数据源中获取深度
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public double GetTopDepth(DataRow row)
        {
            return Convert.ToDouble(row[m_topDepthCol]);
        }

        public double GetBottomDepth(DataRow row)
        {
            return Convert.ToDouble(row[m_bottomDepthCol]);
        }

        public bool IsDepthType()
        {
            // Curve and Point both count here because rows of both are read through a single depth
            // column. Unknow is neither a depth nor a range type, so callers that branch on these
            // two checks skip it.
            if (m_subType == DataSubType.Curve || m_subType == DataSubType.Point)
            {
                return true; 
            }
            return false; 
        }

        public bool IsRangeType()
        {
            if (m_subType == DataSubType.Range)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 数据的类型，原表为 点数据（与深度相关），井段数据，曲线数据
    /// </summary>
    public enum DataType
    { 
        /// <summary>
        /// Unknow is the value a DataItem holds before InitByConfig and the one it keeps for
        /// unrecognised type text.
        /// </summary>
        DataPlatform = 1,
        DataTable = 2,
        Unknow = 10
    }

    public enum DataSubType
    { 
        /// <summary>
        /// Unknow is likewise the fallback for unrecognised sub_type text; Point, Curve and Range
        /// each match exactly one sub_type string.
        /// </summary>
        Point = 1,
        Range = 2,
        Curve = 3,
        Unknow = 10
    }
}
