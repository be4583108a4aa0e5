// Stand-in for the host well-data platform's data-list interfaces, which can't be had here: the
// members this library calls, and one class over a DataTable read from a CSV file that implements
// all three.
using System.Data;
using System.Globalization;

namespace BELNEZA.DataInterface.DataModel
{
    public interface ICurveList
    {
        DataTable getAllCurveData(string depthCol);
    }

    public interface IPointList
    {
        DataTable getTable();
        bool addPoint(double depth, string column, string value);
    }

    public interface IRangeList
    {
        DataTable getTable();
        bool addRange(double top, double bottom, string column, string value);
    }

    public class DataList : ICurveList, IPointList, IRangeList
    {
        public const string DepthCol = "DEPTH";
        public const string TopCol = "TOP";
        public const string BottomCol = "BOTTOM";

        private DataTable m_table = new DataTable();

        /// <summary>
        /// First line the column names, each further line a row; an empty cell is DBNull, a number
        /// is a double.
        /// </summary>
        public DataList(string[] lines)
        {
            foreach (string colName in lines[0].Split(','))
            {
                m_table.Columns.Add(colName, typeof(object));
            }
            for (int i = 1; i < lines.Length; i++)
            {
                DataRow row = m_table.NewRow();
                string[] cells = lines[i].Split(',');
                for (int col = 0; col < cells.Length; col++)
                {
                    double val;
                    if (double.TryParse(cells[col], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                    {
                        row[col] = val;
                    }
                    else if (cells[col] != "")
                    {
                        row[col] = cells[col];
                    }
                }
                m_table.Rows.Add(row);
            }
        }

        public DataTable getAllCurveData(string depthCol)
        {
            return m_table;
        }

        public DataTable getTable()
        {
            return m_table;
        }

        public bool addPoint(double depth, string column, string value)
        {
            if (!m_table.Columns.Contains(column))
            {
                return false;
            }
            DataRow row = m_table.NewRow();
            row[DepthCol] = depth;
            row[column] = value;
            m_table.Rows.Add(row);
            return true;
        }

        public bool addRange(double top, double bottom, string column, string value)
        {
            if (!m_table.Columns.Contains(column))
            {
                return false;
            }
            DataRow row = m_table.NewRow();
            row[TopCol] = top;
            row[BottomCol] = bottom;
            row[column] = value;
            m_table.Rows.Add(row);
            return true;
        }
    }
}
