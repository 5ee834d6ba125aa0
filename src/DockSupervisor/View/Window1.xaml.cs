using System.Windows;
using System.Windows.Controls;

namespace DockSupervisor.View
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Empty window; its markup holds only a bare grid.
        /// </summary>
        public Window1()
        {
            InitializeComponent();

        }
    }
}
