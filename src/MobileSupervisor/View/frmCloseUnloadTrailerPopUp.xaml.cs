/*
 * A modal close-trailer dialog with three outcomes, each reachable by mouse click or by touch.
 * Continue (button1) returns DialogResult true with ButtonContent YES. btnOK returns false with
 * NO, and Cancel returns false with CANCEL, so a caller must read ButtonContent to tell those two
 * apart. The HoldActive object passed to the constructor is only stored for callers to read back.
 * As in the flip-bills window, Show sets the message and title text, and the help image opens a
 * light-dismiss popup at the pointer.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmCloseUnloadTrailerPopUp.xaml
    /// </summary>
    public partial class frmCloseUnloadTrailerPopUp : Window
    {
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
        public bool Isclosed { get; set; }

        /// <summary>
        /// Holds the object given to the constructor; nothing in this window reads it.
        /// </summary>
        public HoldActive ObjHoldActive { get; set; }

        /// <summary>
        /// Only Hidden centres OK (left margin 109); Visible and Collapsed both leave it at left 33
        /// so it sits beside Cancel.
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

        public frmCloseUnloadTrailerPopUp(HoldActive holdActiveObject)
        {
            InitializeComponent();
            ObjHoldActive = holdActiveObject;
        }

        /// <summary>
        /// Only sets the message and title text; the window still has to be opened separately, with
        /// ShowDialog if DialogResult is to be set.
        /// </summary>
        public void Show(string DialogMsg, string title)
        {
            this.DialogMessage = DialogMsg;
            this.DialogTitle = title;
        }

        /// <summary>
        /// Despite its name, this button answers NO with a false DialogResult, the same result as
        /// Cancel; only ButtonContent differs.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from routing on to parent elements.
            e.Handled = true;
            ButtonContent = "NO";
            this.DialogResult = false;
            this.Close();
            Isclosed = true;
        }

        /// <summary>
        /// Touch counterpart of btnOK_Click, giving the same NO result, so finger and mouse input
        /// end the dialog the same way.
        /// </summary>
        private void BtnOK_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            e.Handled = true;
            ButtonContent = "NO";
            this.DialogResult = false;
            this.Close();
            Isclosed = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            ButtonContent = "CANCEL";
            this.DialogResult = false;
            this.Close();
            Isclosed = true;
        }

        /// <summary>
        /// Touch counterpart of btnCancel_Click, setting CANCEL and a false result.
        /// </summary>
        private void BtnCancel_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            e.Handled = true;
            ButtonContent = "CANCEL";
            this.DialogResult = false;
            this.Close();
            Isclosed = true;
        }

        /// <summary>
        /// Continue button event that closes the dialog with a YES result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            ButtonContent = "YES";
            // This is the only path, with its touch twin, that returns true from ShowDialog.
            this.DialogResult = true;
            this.Close();
            Isclosed = true;
        }

        /// <summary>
        /// Builds the same help text as the flip-bills window, describing the Flip to Load, To Be
        /// Unloaded and Cancel outcomes.
        /// </summary>
        private void image1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var Heading_1 = "Which button should I press?" + Environment.NewLine;
            var Para_1 = "Press “Flip to Load” if you want to strip the current manifest and create a Loaded To Ride trailer. The trailer will stay as a Strip trailer with a status of LTR and the current manifest status will be MTY. The Web Manager can then flip from Strip to Load trailer with a status of CLO. Only take this option if the LOB bills are of the same class (Road v. City) and going in the same direction (Lane or Route)." + Environment.NewLine;
            var Para_2 = "Press “To Be Unloaded” if you plan on unloading the bills left on board at a later time.  The trailer will stay as a Strip trailer with a status of TBU and the current manifest status will be TBU. You will have to run Open Unload Trailer before the bills can be unloaded." + Environment.NewLine;
            var Para_3 = "Press “Cancel” if you do not want to close the trailer at this time.  You will be returned to the close page." + Environment.NewLine;

            var MeessageToDisplay = Heading_1 + Environment.NewLine + Para_1 + Environment.NewLine + Para_2 + Environment.NewLine + Para_3;

            Popup p1 = new Popup();
            TextBlock textToDisplay = new TextBlock();
            // The popup opens at the mouse pointer and closes on any click outside it, because
            // StaysOpen is false.
            p1.Placement = PlacementMode.Mouse;
            Border br = new Border
            {
                Background = Brushes.LightGray,
                CornerRadius = new CornerRadius(15),
                BorderThickness = new Thickness(3),
                Child = textToDisplay
            };

            p1.StaysOpen = false;
            textToDisplay.Text = MeessageToDisplay;
            textToDisplay.Background = Brushes.WhiteSmoke;
            textToDisplay.Foreground = Brushes.Black;
            textToDisplay.VerticalAlignment = VerticalAlignment.Center;
            textToDisplay.TextWrapping = TextWrapping.Wrap;
            textToDisplay.FontSize = 13;
            textToDisplay.Width = 350;
            // The fixed 350 by 325 box, with wrapping on, holds the three paragraphs.
            textToDisplay.Height = 325;
            p1.Child = br;
            p1.IsOpen = true;
        }

        /// <summary>
        /// Touch counterpart of button1_Click, returning YES and a true DialogResult.
        /// </summary>
        private void Button1_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            e.Handled = true;
            ButtonContent = "YES";
            this.DialogResult = true;
            this.Close();
            Isclosed = true;
        }
    }
}
