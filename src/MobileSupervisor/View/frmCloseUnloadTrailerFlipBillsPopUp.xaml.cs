/*
 * A modal confirmation window for closing an unload trailer that reports a YES or CANCEL choice.
 * The caller fills its text through Show, then opens it as a dialog and reads DialogResult, or
 * ButtonContent, once it returns. Before the user presses View Bills, the owning close form must
 * be stored in frmCloseUnloadTlr, because the bill list is filled by calling back into that form.
 * A help image opens a light-dismiss popup that explains the close options.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmCloseUnloadTrailerFlipBillsPopUp.xaml
    /// </summary>
    public partial class frmCloseUnloadTrailerFlipBillsPopUp : Window
    {
        /// <summary>
        /// Owning close form, used only to fetch the bill table for the list; while it is null,
        /// View Bills shows an empty list.
        /// </summary>
        public frmCloseUnloadtrailer frmCloseUnloadTlr = null;

        public string DialogMessage
        {
            set { txtMessage.Text = value; }
        }

        public string DialogTitle
        {
            set { txtTitle.Text = value; }
        }

        /// <summary>
        /// Getter/Setter for button content
        /// </summary>
        public string ButtonContent { get; set; }
        /// <summary>
        /// Set to true by each button handler once Close has been called, so a caller holding a
        /// reference can tell the dialog has been dismissed.
        /// </summary>
        public bool Isclosed { get; set; }

        /// <summary>
        /// Only Hidden moves OK to the centred margin (left 109, right 100); Visible and also
        /// Collapsed take the else branch, which keeps OK on the left (left 33, right 157) beside
        /// Cancel.
        /// </summary>
        public Visibility DisplayCancel
        {
            set
            {
                this.btnCancel.Visibility = value;
                if (value == Visibility.Hidden)
                    this.btnOK.Margin = new Thickness(109, 250, 100, 45);
                else
                    this.btnOK.Margin = new Thickness(33, 250, 157, 45);
            }
        }

        public frmCloseUnloadTrailerFlipBillsPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Despite the name, this only sets the message and title text and does not display the
        /// window, so the caller must still open it.
        /// </summary>
        public void Show(string DialogMsg, string Title)
        {
            this.DialogMessage = DialogMsg;
            this.DialogTitle = Title;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ButtonContent = "YES";
            // Setting DialogResult is only allowed on a window opened with ShowDialog; true is
            // what ShowDialog returns to the caller.
            this.DialogResult = true;
            this.Close();
            Isclosed = true;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ButtonContent = "CANCEL";
            this.DialogResult = false;
            this.Close();
            Isclosed = true;
        }

        /// <summary>
        /// The list is made visible before anything is loaded, so it appears even when the owner is
        /// missing or returns no table.
        /// </summary>
        private void btnViewBills_Click(object sender, RoutedEventArgs e)
        {
            DataTable CityNotificationTable = null;
            lstbBills.Visibility = Visibility.Visible;
            if (frmCloseUnloadTlr != null)
            {
                CityNotificationTable = frmCloseUnloadTlr.BindCityManifestBillErrors();
            }
            if (CityNotificationTable != null)
            {
                this.lstbBills.DataContext = CityNotificationTable;
                // Each row of the table is shown by its BILLNUMBER column, and the first bill is
                // selected only when the list holds at least one item.
                this.lstbBills.DisplayMemberPath = "BILLNUMBER";
                if (this.lstbBills.Items.Count > 0)
                    this.lstbBills.SelectedIndex = 0;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void image1_MouseUp(object sender, MouseButtonEventArgs e)
        {

            // Help text for the three close choices, joined with blank lines between the heading
            // and each paragraph.
            var Heading_1 = "Which button should I press?" + Environment.NewLine;
            var Para_1 = "Press “Flip to Load” if you want to strip the current manifest and create a Loaded To Ride trailer. The trailer will stay as a Strip trailer with a status of LTR and the current manifest status will be MTY. The Web Manager can then flip from Strip to Load trailer with a status of CLO. Only take this option if the LOB bills are of the same class (Road v. City) and going in the same direction (Lane or Route)." + Environment.NewLine;
            var Para_2 = "Press “To Be Unloaded” if you plan on unloading the bills left on board at a later time.  The trailer will stay as a Strip trailer with a status of TBU and the current manifest status will be TBU. You will have to run Open Unload Trailer before the bills can be unloaded." + Environment.NewLine;
            var Para_3 = "Press “Cancel” if you do not want to close the trailer at this time.  You will be returned to the close page." + Environment.NewLine;

            var MeessageToDisplay = Heading_1 + Environment.NewLine + Para_1 + Environment.NewLine + Para_2 + Environment.NewLine + Para_3;

            Popup p1 = new Popup();
            TextBlock textToDisplay = new TextBlock();
            // Mouse placement opens the popup at the pointer, next to the help image that was
            // clicked.
            p1.Placement = PlacementMode.Mouse;
            Border br = new Border();
            br.Background = Brushes.LightGray;
            br.CornerRadius = new CornerRadius(15);
            br.BorderThickness = new Thickness(3);
            br.Child = textToDisplay;

            // With StaysOpen false, a click outside the popup closes it, so no close button is
            // needed.
            p1.StaysOpen = false;
            textToDisplay.Text = MeessageToDisplay;
            textToDisplay.Background = Brushes.WhiteSmoke;
            textToDisplay.Foreground = Brushes.Black;
            textToDisplay.VerticalAlignment = VerticalAlignment.Center;
            textToDisplay.TextWrapping = TextWrapping.Wrap;
            textToDisplay.FontSize = 13;
            // The fixed 350 by 325 size with wrapping keeps the long text inside a bounded box.
            textToDisplay.Width = 350;
            textToDisplay.Height = 325;
            p1.Child = br;
            p1.IsOpen = true;
        }




    }
}
