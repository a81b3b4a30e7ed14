/*
 * Runs SQL text against a password-protected Jet database file, base.dat in the application
 * folder, through one static OleDbConnection shared by every call. ExecuteSql and Scalar open the
 * connection if it is closed, run the command and close it again. Query lets the data adapter fill
 * a DataSet and then closes the connection. Each method rethrows any failure as a plain Exception
 * that carries the provider's message, and the connection is closed on both success and failure.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace AutoClassLibrary
{
    public class DBHelperAccess
    {
        //设置连接access2003的连接字符串，数据访问密码写在字符串内
        public static string constring = " Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Application.StartupPath + "\\base.dat;Jet OLEDB:Database Password=YOUR_DB_PASSWORD";

        /// <summary>
        /// The connection is created once, when the type initializes, from constring. Changing
        /// constring afterwards does not affect this connection.
        /// </summary>
        private static OleDbConnection conn = new OleDbConnection(constring);//初始化连接

        /// <summary>
        /// 断开连接
        /// </summary>
        public static void DbClose()
        {
            // Only an open connection is closed; calling this when the connection is already
            // closed does nothing.
            if (conn.State == ConnectionState.Open)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 使用oleDbCommand执行sql语句--对数据的增、删、改操作
        /// </summary>
        /// <param name="strSql">要执行的sql语句</param>
        /// <returns>返回执行结果,r行数的整数</returns>
        public static int ExecuteSql(string strSql)
        {
            using (OleDbCommand cmd = new OleDbCommand(strSql, conn))
            {
                try
                {
                    // The connection is opened only when it is Closed, and it is closed again
                    // before returning, so it does not stay open between calls.
                    if (conn.State == ConnectionState.Closed)
                    {
                        conn.Open();
                    }
                    int r = cmd.ExecuteNonQuery();
                    conn.Close();
                    return r;
                }
                catch (Exception ex)
                {
                    conn.Close();
                    throw new Exception(ex.Message);
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 查询方法，返回dataset
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public static DataSet Query(string strSQL)
        {
            DataSet dataSet = new DataSet();//数据集
            try
            {
                // Fill opens a closed connection itself to run the query, and the finally block
                // closes it afterwards in every case.
                OleDbDataAdapter dataAdapter = new OleDbDataAdapter(strSQL, conn);
                dataAdapter.Fill(dataSet); //自动获取列，auto schema map
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
            }
            return dataSet;
        }

        /// <summary>
        /// 执行查询操作,并返回单值的查询结果
        /// 此方法主要用于查询第一条记录的ID，或者查询之后的个数
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        public static string Scalar(string strSql)
        {
            using (OleDbCommand cmd = new OleDbCommand(strSql, conn))
            {
                try
                {
                    if (conn.State == ConnectionState.Closed)
                    {
                        conn.Open();
                    }
                    // Convert.ToString turns a null result (no rows) or DBNull into an empty
                    // string, so callers get "" rather than null when the query finds nothing.
                    string r = Convert.ToString(cmd.ExecuteScalar());
                    conn.Close();
                    return r;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }
}
