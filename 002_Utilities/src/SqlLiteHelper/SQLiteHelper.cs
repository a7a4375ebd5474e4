/*
 * Runs SQLite statements and queries against the database named by one static connection string.
 * By default that string points at db\data.db under the working directory, which is read when the
 * class is first used. SetConnectionString is an instance method but replaces the string for every
 * instance at once. Each call opens and disposes its own connection, except ExecuteReader, whose
 * reader owns the connection. Failures are logged as a stack trace at Info level and come back as
 * -1, false or null instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Utilities.LogHelper;

namespace Utilities.SqlLiteHelper
{
    public class SQLiteHelper
    {

        /// <summary>
        /// Shared by all instances and threads, so the last SetConnectionString call wins.
        /// </summary>
        private static string _connectionString = "Data Source=" + Environment.CurrentDirectory + "\\db\\data.db";

        /// <summary>
        /// 为了在执行worker任务的时候创建新的conn，必须单独的设置conn
        /// </summary>
        /// <param name="datasource"></param>
        /// <param name="password"></param>
        public void SetConnectionString(string datasource, string password)
        {
            // The builder quotes values where needed, so a path containing ';' stays a single
            // DataSource.
            var builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = datasource;
            builder.Password = password;
            _connectionString = builder.ToString();
        }

        /// <summary>
        /// 创建数据库文件
        /// </summary>
        public void CreateDB()
        {
            // Always targets db\data.db under the working directory, whatever SetConnectionString
            // has set. CreateFile only makes an empty file, which SQLite turns into a database on
            // first open.
            var dbPath = Environment.CurrentDirectory + "\\db";
            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }
            try
            {
                SQLiteConnection.CreateFile(dbPath + "\\data.db");
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// 执行非查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">Sql语句的参数</param>
        /// <returns>影响的行数，执行失败返回-1</returns>
        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            // The result stays -1 when opening or executing throws. A call with no parameters
            // passes an empty array, so the Length check skips AddRange.
            int result = -1;
            using (SQLiteConnection conn = new SQLiteConnection(_connectionString))
            {
                using (SQLiteCommand command = new SQLiteCommand(conn))
                {
                    try
                    {
                        conn.Open();
                        command.CommandText = sql;
                        if (parameters.Length > 0)
                        {
                            command.Parameters.AddRange(parameters);
                        }
                        result = command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is logged, so the SQLite error message itself is
                        // not recorded.
                        LogHelper.LogHelper.Info(ex.StackTrace);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 批量执行sql
        /// </summary>
        /// <param name="list"></param>
        /// <returns>全部执行并提交返回true，失败则回滚并返回false</returns>
        public bool ExecuteNonQueryBatch(List<KeyValuePair<string, SQLiteParameter[]>> list)
        {
            // All statements share one connection, one transaction and one command. An empty list
            // commits nothing and returns true. A failure at any item rolls back every statement
            // before it.
            using (SQLiteConnection conn = new SQLiteConnection(_connectionString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    LogHelper.LogHelper.Info(ex.StackTrace);
                    return false;
                }

                using (var transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        try
                        {
                            foreach (var item in list)
                            {
                                command.CommandText = item.Key;
                                // Clearing is needed because the command is reused; without it the
                                // previous statement's parameters would still be bound. A null
                                // Value runs the statement with no parameters.
                                command.Parameters.Clear();

                                if (item.Value != null)
                                {
                                    command.Parameters.AddRange(item.Value);
                                }

                                command.ExecuteNonQuery();
                            }
                            transaction.Commit();
                            return true;
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            LogHelper.LogHelper.Info(ex.StackTrace);
                            return false;
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）。
        /// </summary>
        /// <param name="sql">计算查询结果语句</param>
        /// <param name="parameters"></param>
        /// <returns>查询结果单行单列（object）</returns>
        public object ExecuteScalar(string sql, params SQLiteParameter[] parameters)
        {
            // Null means either a failure or, as in ADO.NET, a query that returned no rows, while
            // a NULL first column comes back as DBNull.Value. Null alone does not tell failure
            // from an empty result.
            using (SQLiteConnection conn = new SQLiteConnection(_connectionString))
            {
                using (SQLiteCommand command = new SQLiteCommand(conn))
                {
                    try
                    {
                        conn.Open();
                        command.CommandText = sql;
                        if (parameters.Length > 0)
                        {
                            command.Parameters.AddRange(parameters);
                        }
                        return command.ExecuteScalar();
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogHelper.Info(e.StackTrace);
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// 执行sql语句，返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns>查询失败返回null</returns>
        public DataTable ExecuteQuery(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection conn = new SQLiteConnection(_connectionString))
            {
                // Parameters are added outside the try, so errors there, such as a null parameters
                // array, reach the caller. Fill opens and closes the connection itself.
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                {
                    if (parameters.Length > 0)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }

                    var adapter = new SQLiteDataAdapter(cmd);
                    var table = new DataTable();
                    try
                    {
                        adapter.Fill(table);
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogHelper.Info(e.StackTrace);
                        return null;
                    }
                    return table;
                }
            }
        }

        /// <summary>
        /// 执行sql语句，返回DataReader
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public SQLiteDataReader ExecuteReader(string sql, params SQLiteParameter[] parameters)
        {
            // The caller owns the returned reader and must dispose it; CloseConnection makes that
            // also close the connection. On failure both objects are disposed here and null is
            // returned.
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            try
            {
                //必须new，using的话没办法返回，那样调用方碰到DataReader没法自动释放
                connection = new SQLiteConnection(_connectionString);
                command = new SQLiteCommand(sql, connection);
                if (parameters.Length > 0)
                {
                    command.Parameters.AddRange(parameters);
                }

                connection.Open();
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                command?.Dispose();
                connection?.Dispose();
                LogHelper.LogHelper.Info(e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 获取数据库表结构
        /// </summary>
        /// <returns></returns>
        public DataTable GetSchema()
        {
            using (SQLiteConnection conn = new SQLiteConnection(_connectionString))
            {
                try
                {
                    conn.Open();
                    // "TABLES" is the schema collection listing the database's tables, with each
                    // name in TABLE_NAME, which TableExits scans.
                    return conn.GetSchema("TABLES");
                }
                catch (Exception e)
                {
                    LogHelper.LogHelper.Info(e.StackTrace);
                    return null;
                }
            }
        }

        /// <summary>
        /// 表是否存在数据库中
        /// </summary>
        /// <param name="tbName"></param>
        /// <returns></returns>
        public bool TableExits(string tbName)
        {
            // Names are compared with exact, case-sensitive equality, so "Users" does not match a
            // table created as "users", even though SQLite treats names case-insensitively. A null
            // schema counts as not found.
            try
            {
                var dt = GetSchema();
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (row["TABLE_NAME"].ToString() == tbName)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Info(e.StackTrace);
            }
            return false;
        }
    }
}
