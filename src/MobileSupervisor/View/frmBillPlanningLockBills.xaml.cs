namespace MobileSupervisor.View
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for frmBillPlanningLockBills.xaml
    /// </summary>
    public partial class frmBillPlanningLockBills : Window
    {
        /// <summary>
        /// Modal lock-bills dialog: the window hosts the frmLockBills page in a frame.
        /// </summary>
        public frmBillPlanningLockBills()
        {
            InitializeComponent();
        }
    }
}
