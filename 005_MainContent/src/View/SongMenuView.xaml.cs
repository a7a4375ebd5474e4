/*
 * Song list category view code-behind that, on each size change, resizes the song list tiles and
 * caps the category popup's height, choosing larger values when the main window is at its maximum
 * width.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SharedStructure.Controls;
using Utilities.UiTreeHelper;
using Application = System.Windows.Application;
using Mouse = System.Windows.Input.Mouse;
using SizeChangedEventArgs = System.Windows.SizeChangedEventArgs;

namespace MainContent.View
{
    /// <summary>
    /// 歌单分类
    /// </summary>
    public partial class SongMenuView
    {
        public SongMenuView()
        {
            InitializeComponent();
        }

        private void SongMenuView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var lpList = UiTreeHelper.FindVisualChild<VirtualizingWrapPanel>(SongMenuControl);
            // Returning here also skips the popup height, so PopCatagory keeps its old cap until a
            // wrap panel exists; only the first panel found is adjusted.
            if (lpList.Count == 0) return;
            
            // This is exact equality, so a window just below MaxWidth takes the smaller tile sizes
            // and the 556 popup cap.
            if (Application.Current.MainWindow.Width == Application.Current.MainWindow.MaxWidth)
            {
                lpList[0].ChildHeight = 253.3;
                lpList[0].ChildWidth = 229.3;
                PopCatagory.MaxHeight = 836; //832+4
            }
            else
            {
                lpList[0].ChildHeight = 228;
                lpList[0].ChildWidth = 204;
                PopCatagory.MaxHeight = 556; //552+4
            }
        }
    }
}
