using System.Windows;
using System.Windows.Controls;

namespace DockSupervisor.View
{
    /// <summary>
    /// Interaction logic for WaitWindow.xaml
    /// </summary>
    public partial class WaitWindow : Window
    {
        /// <summary>
        /// Empty window; its markup holds only a bare grid.
        /// </summary>
        public WaitWindow()
        {
            InitializeComponent();

        }
    }
}
