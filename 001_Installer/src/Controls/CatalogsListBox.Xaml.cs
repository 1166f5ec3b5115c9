/*
 * A list box over SoftwareInfo items that keeps the highlighted row and the shown file size in
 * step with each item's IsSelected flag. A 50 ms dispatcher timer compares every flag with a
 * snapshot taken on the previous tick. Space toggles the flag of the highlighted item, and the
 * next tick picks up the change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Installer.States;

namespace Installer.Controls
{
    class ListBoxEx : System.Windows.Controls.ListBox
    {
        DispatcherTimer m_timer = new DispatcherTimer();
        /// <summary>
        /// Snapshot of each item's IsSelected from the previous tick, index-aligned with Items.
        /// </summary>
        ObservableCollection<bool> coll_select = new ObservableCollection<bool>();
        public ListBoxEx()
        {
           this.PreviewKeyDown += new KeyEventHandler(ListBoxEx_KeyDown);

           m_timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
           m_timer.Tick += new EventHandler(TimerHandler);
           m_timer.Start();
           // Stopped when the control is unloaded, so the dispatcher neither keeps it alive nor
           // ticks it after its window has closed.
           this.Unloaded += (sender, e) => m_timer.Stop();
        }
       
        void TimerHandler(object sender, EventArgs e)
        {
            ItemCollection varItemCollection = this.Items;
            int count = varItemCollection.Count;
            // When the item count has changed since the last tick, including on the first tick,
            // nothing is synced and the snapshot is only rebuilt, so updates wait one tick. Every
            // item must be a SoftwareInfo, otherwise the cast gives null and the member access
            // throws.
            if (coll_select.Count == count)
            {
                for (int i = 0; i < count; i++)
                {
                    SoftwareInfo item = varItemCollection[i] as SoftwareInfo;
                    if (coll_select[i] != item.IsSelected)
                    {
                        // Highlights the item whose flag flipped. If several flipped in one tick,
                        // the last one wins.
                        this.SelectedIndex = i;
                    }
                }

                //update filesize
                for (int i = 0; i < count; i++)
                {
                    SoftwareInfo item = varItemCollection[i] as SoftwareInfo;

                    // Selected items get strOriginFileSize back, and unselected ones show "0 K".
                    if (item.IsSelected)
                        item.FileSize = item.strOriginFileSize;
                    else
                        item.FileSize = "0 K";
                }

            }
            coll_select.Clear();
            for (int i = 0; i < count; i++)
            {
                SoftwareInfo item = varItemCollection[i] as SoftwareInfo;
                coll_select.Add(item.IsSelected);
            }

        }

        void ListBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                ItemCollection varItemCollection = this.Items;
                int count = varItemCollection.Count;
                // With no highlighted item Space does nothing, and the key is never marked
                // handled.
                if (-1 != this.SelectedIndex)
                {
                    SoftwareInfo item = varItemCollection[this.SelectedIndex] as SoftwareInfo;
                    if (item.IsSelected)
                    {
                        item.IsSelected = false;
                    }
                    else
                    {
                        item.IsSelected = true;
                    }
                }
               
            }
        }
       

    }
}
