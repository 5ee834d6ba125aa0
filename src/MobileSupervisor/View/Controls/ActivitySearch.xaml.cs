using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MobileSupervisor.View.Controls
{
    /// <summary>
    /// Interaction logic for ActivitySearch.xaml
    /// </summary>
    public partial class ActivitySearch : UserControl
    {
        List<Activities> _DataSource;
        public ActivitySearch()
        {
            InitializeComponent();
        }
        public event MouseButtonEventHandler GridRowMouseup;
        public event MouseButtonEventHandler PreviousMouseup;
        public event MouseButtonEventHandler NextMouseup;
        public event MouseButtonEventHandler KeyPadMouseup;
        public event EventHandler DoorbuttonMouseup;
        public event EventHandler BaybuttonMouseup;

        /// <summary>
        /// The previous and next borders are shown only when the grid has rows; an empty or null
        /// source hides both.
        /// </summary>
        private void dgActivities_Loaded(object sender, RoutedEventArgs e)
        {
            ShowPager();
        }

        void ShowPager()
        {
            Visibility pager = dgActivities.Items.Count < 1 ? Visibility.Hidden : Visibility.Visible;
            brdPrevious.Visibility = pager;
            brdNext.Visibility = pager;
        }

        public List<Activities> DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                // The visibility check runs after assigning ItemsSource, because Items.Count
                // reflects the new list only then.
                _DataSource = value;
                dgActivities.ItemsSource = _DataSource;
                ShowPager();
            }
        }

        private void dgActivities_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Row mouse-up is forwarded with the DataGrid as sender; the page reads its SelectedItem.
            GridRowMouseup?.Invoke(dgActivities, e);
        }

        private void brdPrevious_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PreviousMouseup?.Invoke(sender, e);
        }

        private void brdNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NextMouseup?.Invoke(sender, e);
        }

        private void brdKeyPad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            KeyPadMouseup?.Invoke(sender, e);
        }

        private void btnDoor_Click(object sender, RoutedEventArgs e)
        {
            DoorbuttonMouseup?.Invoke(sender, e);
        }

        private void btnBay_Click(object sender, RoutedEventArgs e)
        {
            BaybuttonMouseup?.Invoke(sender, e);
        }
    }

    /// <summary>
    /// Row of the activity search, filled from the valid actions of a location. The lower-case
    /// property names are the binding paths used by the grid columns.
    /// </summary>
    public class Activities
    {
        public string activity { get; set; }
        public string updatedtimestamp { get; set; }
        public string trailernumber { get; set; }
        /// <summary>
        /// Kept as a string; the page parses it with Convert.ToInt64.
        /// </summary>
        public string locationid { get; set; }
        public string transactioncode { get; set; }
        public long atdoordefinitionid { get; set; }
        public long TrailerLength { get; set; }
        public string surveyRequiredAtFacility { get; set; }
    }
}
