/*
 * Defines two plain row types for list binding and a list control over lstItem. Three data-source
 * properties each store their list and bind it to the same lstItem, so whichever was set last is
 * what the list shows, while the other getters still return their stored lists. Selection changes
 * are forwarded through SelectedIitemChanged, and SelectedIndex and SelectedItem read and write
 * lstItem directly.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MobileSupervisor.View.Controls
{
    public class CrossDockList
    {
        public string ID { get; set; }
        public string Name { get; set; }


        public CrossDockList() { }
    }

    public class RoleActionList
    {
        public string Count { get; set; }
        public string Actions { get; set; }
        public string ActionCodes { get; set; }

        public RoleActionList() { }

    }

   

    public partial class AppListItem : UserControl
    {
        public delegate void SelectedItemdelegate(object sender, SelectionChangedEventArgs e);
        public event SelectedItemdelegate SelectedIitemChanged;



        /// <summary>
        /// As with any WPF Selector, setting -1 clears the selection.
        /// </summary>
        public int SelectedIndex
        {
            get { return lstItem.SelectedIndex; }
            set { lstItem.SelectedIndex = value; }
        }
        public object SelectedItem
        {
            get { return lstItem.SelectedItem; }
            set { lstItem.SelectedItem = value; }
        }
        public AppListItem()
        {
            InitializeComponent();
            // Same empty subscriber as in AppListBox, so the event is never null when
            // lstItem_SelectionChanged raises it.
            this.SelectedIitemChanged += new SelectedItemdelegate(DemoListItem_SelectedIitemChanged);

        }

        private void DemoListItem_SelectedIitemChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private List<string> _DataSource;
        public List<string> DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                lstItem.ItemsSource = _DataSource;
            }
        }

        /// <summary>
        /// Setting this replaces the items shown, e.g. setting DataSource afterwards shows the
        /// strings even though this getter still returns the cross-dock list.
        /// </summary>
        public List<CrossDockList> CrossDockListDataSource
        {
            get { return _crossDockList; }
            set
            {
                _crossDockList = value;
                lstItem.ItemsSource = _crossDockList;
            }
        }


        public List<RoleActionList> RoleActionListDataSource
        {
            get { return _roleActionList; }
            set
            {
                _roleActionList = value;
                lstItem.ItemsSource = _roleActionList;
            }
        }

        private List<CrossDockList> _crossDockList;
        private List<RoleActionList> _roleActionList;


        private void lstItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedIitemChanged(sender, e);
        }
    }
}
