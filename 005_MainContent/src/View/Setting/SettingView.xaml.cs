/*
 * Shows and saves a cache size choice of 5, 10 or 20, and opens help pages. On construction, the
 * first row of the SQLite Setting table is read and the matching radio button is checked. The
 * checked handler maps a button's content to Sessions.CacheSize and rewrites that table so it
 * holds that one value. Both database paths use Sessions.DbPath and Sessions.SqLiteHelper, and
 * they log failures instead of throwing them.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HttpService;
using SharedStructure.CommonData;
using SharedStructure.Controls;
using Utilities.LogHelper;

namespace MainContent.View.Setting
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
            // This runs after InitializeComponent so the radio buttons exist before one is
            // checked.
            GetCacheSize();
        }
        private void GetCacheSize()
        {
            try
            {
                // Reading is skipped when the database file or the Setting table is absent, which
                // leaves no button checked.
                if (File.Exists(Sessions.DbPath) && Sessions.SqLiteHelper.TableExits("Setting"))
                {
                    DataTable dt = Sessions.SqLiteHelper.ExecuteQuery("SELECT * FROM Setting");
                    if (dt.Rows.Count == 0)
                    {
                        return;
                    }
                    // Only the first row is used. A stored value other than 5, 10 or 20 checks no
                    // button.
                    int i = (int)dt.Rows[0]["CacheSize"];
                    if (i == 5)
                    {
                        Rdb5.IsChecked = true;
                    }
                    else if (i == 10)
                    {
                        Rdb10.IsChecked = true;
                    }
                    else if (i == 20)
                    {
                        Rdb20.IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, so the exception message is not kept.
                LogHelper.Info(ex.StackTrace);
            }
        }
        /// <summary>
        /// 切换选择缓存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is RadioButton button && button.Content != null))
            {
                return;
            }
            // Content text must match exactly. For example, "10G" sets CacheSize to 10, which the
            // constructor later maps back to Rdb10. Any other text leaves CacheSize unchanged, but
            // that value is still written.
            if (button.Content.ToString() == "5G")
            {
                Sessions.CacheSize = 5;
            }
            else if (button.Content.ToString() == "10G")
            {
                Sessions.CacheSize = 10;
            }
            else if (button.Content.ToString() == "20G")
            {
                Sessions.CacheSize = 20;
            }
            try
            {
                if (!File.Exists(Sessions.DbPath))
                {
                    Sessions.SqLiteHelper.CreateDB();
                }
                // The table is created on save because the database may have just been created
                // without it.
                string sql = "CREATE TABLE IF NOT EXISTS Setting(CacheSize int)";
                Sessions.SqLiteHelper.ExecuteReader(sql);
                // Clearing the table before the insert leaves a single row, the one read back on
                // construction.
                Sessions.SqLiteHelper.ExecuteReader("DELETE FROM Setting");
                string sqlInsert = "INSERT INTO Setting(CacheSize) VALUES (@CacheSize)";
                var para = new[] { new SQLiteParameter("@CacheSize", DbType.Int16) { Value = Sessions.CacheSize } };
                Sessions.SqLiteHelper.ExecuteNonQuery(sqlInsert, para);
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.StackTrace);
            }
        }

        //帮助
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock textBlock)
            {
                WebBrowserControl wb = null;
                // The Tag picks which constant URL the centered modal browser window loads.
                if (textBlock.Tag.ToString() == "Help")
                {
                    wb = new WebBrowserControl(Constant.HelpUrl);
                }
                else if (textBlock.Tag.ToString() == "About")
                {
                    wb = new WebBrowserControl(Constant.AboutUsUrl);
                }
                else if (textBlock.Tag.ToString() == "Law")
                {
                    wb = new WebBrowserControl(Constant.LawUrl);
                }
                wb.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                wb.ShowDialog();
            }
        }
    }
}
