namespace BELNEZA.DecisionTree
{
    /// <summary>
    /// One interpretation conclusion: its text, the data item and column it is saved to, and the
    /// depth or depth interval it stands at.
    /// </summary>
    public class DecisonConclusion
    {
        /// <summary>
        /// 结论所在的深度
        /// </summary>
        public double Dep
        {
            get { return m_dep; }
            set { m_dep = value; }
        }
        private double m_dep = 0;

        /// <summary>
        /// 结论所在井段的顶深
        /// </summary>
        public double TopDep
        {
            get { return m_topDep; }
            set { m_topDep = value; }
        }
        private double m_topDep = 0;

        /// <summary>
        /// 结论所在井段的底深
        /// </summary>
        public double BotDep
        {
            get { return m_botDep; }
            set { m_botDep = value; }
        }
        private double m_botDep = 0;

        /// <summary>
        /// 结论是否对应某个深度
        /// </summary>
        public bool isDep
        {
            get { return m_isDep; }
            set { m_isDep = value; }
        }
        private bool m_isDep = false;

        /// <summary>
        /// 结论是否对应某个井段
        /// </summary>
        public bool isRange
        {
            get { return m_isRange; }
            set { m_isRange = value; }
        }
        private bool m_isRange = false;

        /// <summary>
        /// 结论保存到的数据项
        /// </summary>
        public string SaveDataItem
        {
            get { return m_saveDataItem; }
            set { m_saveDataItem = value; }
        }
        private string m_saveDataItem = "";

        /// <summary>
        /// 结论保存到的数据列
        /// </summary>
        public string SaveDataColumn
        {
            get { return m_saveDataColumn; }
            set { m_saveDataColumn = value; }
        }
        private string m_saveDataColumn = "";

        /// <summary>
        /// 结论的内容
        /// </summary>
        public string Conclusion
        {
            get { return m_conclusion; }
            set { m_conclusion = value; }
        }
        private string m_conclusion = "";

        public DecisonConclusion()
        {

        }
    }
}
