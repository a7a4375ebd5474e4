/*
 * Switches a song list between two layouts, depending on whether the main window is at its maximum
 * size, and shows or hides the row's SongMenu border as the pointer moves over a row. Initialize
 * runs when the list loads and on every main window size change. It sets listbox.Tag and makes
 * exactly one of MaxGrid and MinGrid visible.
 */
using System.Collections.Generic;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using Utilities.UiTreeHelper;



namespace MainContent.Controls.HomePage

{
    public partial class SingleSongDataGrid : UserControl

    {



        public SingleSongDataGrid()

        {

            InitializeComponent();

            // We need watch the size of main window, as size maxi or not, but only while this
            // control is loaded, so a control left behind by navigation is not kept alive by it.

            Loaded += (s, e) => System.Windows.Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;

            Unloaded += (s, e) => System.Windows.Application.Current.MainWindow.SizeChanged -= MainWindow_SizeChanged;

        }



        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)

        {

            Initialize();

        }



        private void listbox_Loaded(object sender, RoutedEventArgs e)

        {

            Initialize();

        }



        private void Initialize()

        {

            var w = Application.Current.MainWindow;

            // Both sizes must exactly equal their maximums; a window at MaxWidth but below
            // MaxHeight gets the smaller layout.
            if (w.Width == w.MaxWidth && w.Height == w.MaxHeight)

            {

                // Tag records the chosen layout: 2 for maximized, 1 otherwise.
                listbox.Tag = 2;

                MaxGrid.Visibility = Visibility.Visible;

                MinGrid.Visibility = Visibility.Collapsed;

            }

            else

            {

                listbox.Tag = 1;

                MaxGrid.Visibility = Visibility.Collapsed;

                MinGrid.Visibility = Visibility.Visible;

            }

        }



        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)

        {

            Border border = sender as Border;

            Point point = e.GetPosition(border);

            // The search starts from the hovered border's parent, so every border found there with
            // the name SongMenu is toggled together.
            List<Border> lstBd = UiTreeHelper.FindVisualChild<Border>(border.Parent);

            // Hot zone in the border's own coordinates: X of 12 or more, with Y strictly between 4
            // and 28. For example, (20, 10) shows the menu, while (20, 28) or (5, 10) hides it.
            if (point.X >= 12 && point.Y > 4 && point.Y < 28)

            {

                foreach (var bd in lstBd)

                {

                    if (bd.Name == "SongMenu")

                    {

                        bd.Visibility = Visibility.Visible;

                    }

                }

            }

            else

            {

                foreach (var bd in lstBd)

                {

                    if (bd.Name == "SongMenu")

                    {

                        bd.Visibility = Visibility.Collapsed;

                    }

                }

            }

        }

    }

}
