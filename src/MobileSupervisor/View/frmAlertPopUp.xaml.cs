namespace MobileSupervisor.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for frmAlertPopUp.xaml
    /// </summary>
    public partial class frmAlertPopUp : Window
    {
        //To display text on the OK button
        public string BtnOKText
        {
            set
            {
                btnOK.Content = value;
            }
        }

        //To display text on the Cancel button
        public string BtnCancelText
        {
            set
            {
                btnCancel.Content = value;
            }
        }

        //To display Cancel button based on pop up message display required
        public Visibility DisplayCancel
        {
            set
            {
                btnCancel.Visibility = value;
                // With Cancel hidden, OK is moved to the middle of the window.
                if (value == Visibility.Hidden)
                {
                    btnOK.Margin = new Thickness(100, 210, 100, 45);
                }
                else
                {
                    btnOK.Margin = new Thickness(33, 210, 157, 45);
                }
            }
        }

        /// <summary>
        /// Constructor to initialize popup UI parameters
        /// </summary>
        public frmAlertPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor with the message and the title to display
        /// </summary>
        /// <param name="DialogMsg"></param>
        /// <param name="Title"></param>
        public frmAlertPopUp(string DialogMsg, string Title)
            : this()
        {
            txtMessage.Text = DialogMsg;
            txtTitle.Text = Title;
        }

        //Pop MessageOK button
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        //Pop MessageCancel button
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
