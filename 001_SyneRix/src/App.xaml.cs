using System.Windows;
using Utilities.LogHelper;

namespace SyneRix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The first log line makes log4net read Utilities' settings (log4net.config beside the
            // program), so logging is configured before anything else runs.
            LogHelper.Info("SyneRix start");
            new Bootstrapper().Run();
        }
    }
}
