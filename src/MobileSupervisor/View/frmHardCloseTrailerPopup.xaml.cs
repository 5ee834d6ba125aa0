namespace MobileSupervisor.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for frmHardCloseTrailerPopup.xaml
    /// </summary>
    public partial class frmHardCloseTrailerPopup : Window
    {
        //To receive Dialog Message from Settings screen and to display text on message pop up
        public string DialogMessage
        {
            // Write-only: the text goes straight into txtMessage and cannot be read back, so
            // callers keep their own copy if they need it.
            set
            {
                txtMessage.Text = value;
            }
        }

        //To receive Dialog Title from Settings screen and to display text on message pop up
        public string DialogTitle
        {
            set
            {
                txtTitle.Text = value;
            }
        }

        //To receive ButtonContent from Settings screen while button is left clicked display text on the pop form is content or button text
        public string ButtonContent
        {
            // Holds "YES", "NO" or "CANCEL" once a button is clicked and stays null if the window
            // is closed another way, so callers can tell NO from CANCEL even though both give
            // DialogResult false.
            get;
            set;
        }
        //To display Cancel button based on pop up message display required
        public Visibility DisplayCancel
        {
            set
            {
                btnCancel.Visibility = value;
                // Only Hidden centres NO; Collapsed or Visible keep the left-hand slot beside
                // where CANCEL sits.
                if (value == Visibility.Hidden)
                {
                    // With CANCEL hidden, NO is moved to the middle of the 300-wide window instead
                    // of leaving a gap on the right.
                    btnOK.Margin = new Thickness(109, 250, 100, 45);
                }
                else
                {
                    // Restores the layout from the XAML so that showing CANCEL again puts NO back
                    // on the left.
                    btnOK.Margin = new Thickness(33,250,157,45);
                }
            }
        }

        /// <summary>
        /// Constructor to initialize popup UI parameters
        /// </summary>
        public frmHardCloseTrailerPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// To display Popup UI
        /// </summary>
        /// <param name="DialogMsg"></param>
        /// <param name="Title"></param>
        public void Show(string DialogMsg, string Title)
        {
            // This sets the text only; the caller still opens the window, usually with ShowDialog
            // so DialogResult can be read.
            DialogMessage = DialogMsg;
            DialogTitle = Title;
        }

        //Pop MessageOK button for branding
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ButtonContent = "NO";
            // Setting DialogResult closes a window opened with ShowDialog, so nothing after this
            // line in the handler runs in a visible window.
            this.DialogResult = false;
        }

        //Pop MessageCancel button for branding
        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ButtonContent = "CANCEL";
            // CANCEL also gives false, so ButtonContent is the only way to tell it apart from NO.
            this.DialogResult = false;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.ButtonContent = "YES";
            // YES is the only button that gives true.
            this.DialogResult = true;
        }
    }
}
