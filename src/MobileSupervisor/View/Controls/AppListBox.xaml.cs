/*
 * Wraps the list lstItem as a reusable control: setting DataSource stores the list and binds it as
 * the items source, and each selection change is forwarded through SelectedIitemChanged with the
 * list's sender and arguments.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MobileSupervisor.View.Controls
{
    public partial class AppListBox : UserControl
    {
        public delegate void SelectedItemdelegate(object sender, SelectionChangedEventArgs e);
        public event SelectedItemdelegate SelectedIitemChanged;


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

        public AppListBox()
        {
            InitializeComponent();
            // Subscribing an empty handler keeps the event non-null, so lstItem_SelectionChanged
            // can raise it without a null check.
            this.SelectedIitemChanged += new SelectedItemdelegate(DemoListBox_SelectedIitemChanged);

        }

        private void DemoListBox_SelectedIitemChanged(object sender, SelectionChangedEventArgs e)
        {
        }



        private void lstItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedIitemChanged(sender, e);
        }
    }
}
