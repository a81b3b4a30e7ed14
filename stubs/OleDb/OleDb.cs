// 替身：本文件代替 Jet OLE DB 提供程序（Microsoft.Jet.OLEDB.4.0），只在非 Windows 下编译进 AutoClassLibrary。
// 它只提供 DBHelperAccess 调用的成员，把 Access SQL 改写后交给 SQLite（Mono.Data.Sqlite）执行；
// 数据文件取自连接字符串的 Data Source，Provider 与 Jet 密码不用（SQLite 没有密码）。
#region 命名空间
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
#endregion

namespace System.Data.OleDb
{
    /// <summary>
    /// 数据库连接（替身）
    /// </summary>
    public class OleDbConnection : IDisposable
    {
        internal SqliteConnection Connection;

        /// <summary>
        /// 从连接字符串中取出 Data Source，反斜杠换成 '/'
        /// </summary>
        /// <param name="connectionString">Jet 连接字符串</param>
        public OleDbConnection(string connectionString)
        {
            string dataSource = string.Empty;
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new char[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    dataSource = pair[1].Trim().Replace('\\', '/');
                }
            }
            Connection = new SqliteConnection("Data Source=" + dataSource + ";FailIfMissing=True");
        }

        public ConnectionState State
        {
            get { return Connection.State; }
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    /// <summary>
    /// 数据库命令（替身）
    /// </summary>
    public class OleDbCommand : IDisposable
    {
        private SqliteCommand command;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            command = new SqliteCommand(JetSql.ToSqlite(cmdText), connection.Connection);
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        public void Dispose()
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// 数据适配器（替身）
    /// </summary>
    public class OleDbDataAdapter
    {
        private SqliteDataAdapter adapter;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            adapter = new SqliteDataAdapter(JetSql.ToSqlite(selectCommandText), selectConnection.Connection);
        }

        public int Fill(DataSet dataSet)
        {
            return adapter.Fill(dataSet);
        }
    }

    /// <summary>
    /// Access SQL 改写为 SQLite SQL
    /// </summary>
    internal static class JetSql
    {
        /// <summary>
        /// 改写 TOP n、ISNULL(x)、LEN(、BETWEEN 与是/否常量；引号内的文本不动
        /// </summary>
        /// <param name="sql">Access SQL</param>
        /// <returns>SQLite SQL</returns>
        public static string ToSqlite(string sql)
        {
            string limit = string.Empty;
            // Jet runs TOP itself, but here it is moved to the end as LIMIT: "SELECT TOP 5 * FROM
            // STU" becomes "SELECT * FROM STU LIMIT 5".
            Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                limit = " LIMIT " + top.Groups[1].Value;
                sql = "SELECT " + sql.Substring(top.Length);
            }
            // 按单引号切分，偶数段在引号外
            string[] parts = sql.Split('\'');
            // A doubled quote inside a literal splits into an empty inside segment, so parity
            // holds: "x='it''s' AND TRUE" gives segments 0, 2 and 4 outside the quotes, and only "
            // AND TRUE" is rewritten.
            for (int i = 0; i < parts.Length; i += 2)
            {
                string part = Regex.Replace(parts[i], @"\bISNULL\(([^()]*)\)", "($1 IS NULL)", RegexOptions.IgnoreCase);
                part = Regex.Replace(part, @"\bLEN\(", "LENGTH(", RegexOptions.IgnoreCase);
                // Jet 的 BETWEEN 两端可以颠倒（如 BETWEEN 100 AND 80）
                part = Regex.Replace(part, @"\bBETWEEN\s+([\w.]+)\s+AND\s+([\w.]+)", "BETWEEN MIN($1,$2) AND MAX($1,$2)", RegexOptions.IgnoreCase);
                // Jet 的是/否：TRUE 为 -1，FALSE 为 0
                part = Regex.Replace(part, @"\bTRUE\b", "-1", RegexOptions.IgnoreCase);
                parts[i] = Regex.Replace(part, @"\bFALSE\b", "0", RegexOptions.IgnoreCase);
            }
            return string.Join("'", parts) + limit;
        }
    }
}
