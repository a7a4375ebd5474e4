using System;
using System.Windows;
using System.Windows.Threading;

namespace SharedStructure.Controls
{
    /// <summary>
    /// 提示框: a short message that closes itself after two seconds.
    /// </summary>
    public partial class TipBox : Window
    {
        public TipBox(string msg)
        {
            InitializeComponent();
            TxtMsg.Text = msg;
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                Close();
            };
            timer.Start();
        }
    }
}
