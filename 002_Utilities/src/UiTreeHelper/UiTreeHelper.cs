/*
 * Walks the WPF visual tree recursively, either collecting matching descendants or finding the
 * nearest matching ancestor. Both searches return null for a null start or after any exception,
 * which they also show in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Utilities.UiTreeHelper
{
    public static class UiTreeHelper
    {
        /// <summary>
        /// 查找子类控件
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        public static List<T> FindVisualChild<T>(DependencyObject from) where T : DependencyObject
        {
            try
            {
                if (from == null)
                {
                    return null;
                }

                List<T> temp = new List<T>();
                // The search is depth-first in child order. A child that is a T is added without
                // looking inside it, so searching for Border in Grid > Border > Grid > Border
                // returns only the outer Border.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(from); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(from, i);

                    if (child != null && child is T)
                    {
                        temp.Add((T)child);
                    }
                    else
                    {
                        var children = FindVisualChild<T>(child);
                        // A recursive call returns null only after an exception it has already
                        // shown. That subtree is then skipped and the search goes on.
                        if (children!=null)
                        {
                            temp.AddRange(children);
                        }
                    }
                }
                return temp;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
        }

        /// <summary>
        /// 查找父类控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="from"></param>
        /// <returns></returns>
        public static T FindVisualParent<T>(this DependencyObject from) where T : DependencyObject
        {
            try
            {
                if (from == null)
                {
                    return null;
                }

                T temp;
                // The search starts at the parent, so from itself is never returned, and reaching
                // the root yields null. A non-visual element makes VisualTreeHelper throw, which
                // ends in the catch.
                var parent = VisualTreeHelper.GetParent(from);
                if (parent != null)
                {
                    if (parent is T)
                    {
                        temp = parent as T;
                    }
                    else
                    {
                        temp = FindVisualParent<T>(parent);
                    }
                    return temp;
                }
                
                return null;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
        }
    }
}
