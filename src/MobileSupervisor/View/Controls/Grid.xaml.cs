/*
 * Wraps a data grid (dgDemo) with previous and next borders. It re-raises the grid's mouse-up and
 * selection change, and the borders' mouse-ups, as its own events, leaving paging and row handling
 * to the host. The grid shows either FacilityLocation rows or CrossDockList rows, whichever list
 * was set last. The paging borders are hidden when the grid has no rows, which is checked on load
 * and whenever DataSource is set. CrossDock and FacilityLocation are plain data classes declared
 * alongside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MobileSupervisor.View.Utility;
using MobileSupervisor.View;
using System.Data.SqlClient;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace MobileSupervisor.View.Controls
{
    /// <summary>
    /// Interaction logic for Grid.xaml
    /// </summary>
    public partial class Grid : UserControl
    {
        List<FacilityLocation> _DataSource;
        List<CrossDockList> _DataSourceList;
        public Grid()
        {
            InitializeComponent();
            // Empty handlers are attached to all four events, so the Invoke calls below never meet
            // a null event, whether or not a host has subscribed.
            GridRowMouseup += new MouseUpdelegate(Grid_gridRoMouseup);
            PreviousMouseup += new Previousdelegate(Grid_PreviousMouseup);
            NextMouseup += new Nextdelegate(Grid_NextMouseup);
            GridRowSelected += new RowSelectedDelegate(Grid_GridRowSelected);
            
        }
        public event MouseUpdelegate GridRowMouseup;
        public event RowSelectedDelegate GridRowSelected;

        public event Previousdelegate PreviousMouseup;

        public event Nextdelegate NextMouseup;

        private void Grid_GridRowSelected(object sender, SelectionChangedEventArgs e)
        {

        }

        private void Grid_NextMouseup(object sender, MouseButtonEventArgs e)
        {
           

        }

        private void Grid_PreviousMouseup(object sender, MouseButtonEventArgs e)
        {
           

        }

        private void Grid_gridRoMouseup(object sender, MouseButtonEventArgs e)
        {
           

        }

        /// <summary>
        /// Hides both paging borders for an empty grid and shows them otherwise. DataSource repeats
        /// this check because Loaded does not run again when the source changes.
        /// </summary>
        private void dgDemo_Loaded(object sender, RoutedEventArgs e)
        {
            if (dgDemo.Items.Count < 1)
            {
                brdPrevious.Visibility = Visibility.Hidden;
                brdNext.Visibility = Visibility.Hidden;
            }
            else
            {
                brdPrevious.Visibility = Visibility.Visible;
                brdNext.Visibility = Visibility.Visible;
            }
        }

        
        public delegate void MouseUpdelegate(object sender, MouseButtonEventArgs e);
        public delegate void RowSelectedDelegate(object sender, SelectionChangedEventArgs e);
        public delegate void Previousdelegate(object sender, MouseButtonEventArgs e);
        public delegate void Nextdelegate(object sender, MouseButtonEventArgs e);

        public List<FacilityLocation> DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                _DataSource = value;
                // Items.Count is read right after ItemsSource is assigned, so it reflects the new
                // list; a null list and an empty list both give 0 and hide the borders.
                dgDemo.ItemsSource = _DataSource;
                if (dgDemo.Items.Count < 1)
                {
                    brdPrevious.Visibility = Visibility.Hidden;
                    brdNext.Visibility = Visibility.Hidden;
                }
                else
                {
                    brdPrevious.Visibility = Visibility.Visible;
                    brdNext.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Unlike DataSource, this setter leaves the paging borders as they were.
        /// </summary>
        public List<CrossDockList> DataSourceList
        {
            get
            {
                return _DataSourceList;
            }
            set
            {
                _DataSourceList = value;
                dgDemo.ItemsSource = _DataSourceList;
            }
        }

        private void dgDemo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Passes sender and arguments through unchanged, so GridRowMouseup handlers see the
            // grid's own event data.
            GridRowMouseup.Invoke(sender, e);
        }

        private void brdPrevious_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PreviousMouseup.Invoke(sender, e);
        }

        private void brdNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NextMouseup.Invoke(sender, e);
        }

        private void dgDemo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes are forwarded even while either data source setter is replacing
            // ItemsSource, since no flag holds them back here.
            GridRowSelected.Invoke(sender, e);
        }
    }

    public class CrossDock
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string WinType { get; set; }
    }

    /// <summary>
    /// Row type for DataSource. It carries both Updateddatetimestamp and a string form of it, and
    /// the two are set independently.
    /// </summary>
    public class FacilityLocation
    {
        public long id { get; set; }
        public string door { get; set; }
        public string activity { get; set; }
        public string locationNumber { get; set; }
        public string trailer { get; set; }
        public string WinType { get; set; }
        public DateTime Updateddatetimestamp { get; set; }
        public string strUpdateddatetimestamp { get; set; }
        public long Atdoordefinitionid { get; set; }
        public long TrailerLength { get; set; }
        public string surveyRequiredAtFacility { get; set; }
        public bool IsDisable { get; set; }

    }
}
