using System;
using SharedStructure.Models;
using Utilities.SqlLiteHelper;

namespace SharedStructure.CommonData
{
    /// <summary>
    /// 会话数据: the signed-in user and the local database, shared by every screen.
    /// </summary>
    public static class Sessions
    {
        /// <summary>
        /// 当前用户. Never null: an empty sonySelectId means nobody is signed in.
        /// </summary>
        public static User userInfo = new User();

        /// <summary>
        /// The database file SQLiteHelper opens, so a file check here matches the live database.
        /// </summary>
        public static string DbPath = Environment.CurrentDirectory + "\\db\\data.db";

        public static SQLiteHelper SqLiteHelper = new SQLiteHelper();

        /// <summary>
        /// 缓存大小 (GB)
        /// </summary>
        public static int CacheSize;
    }
}
