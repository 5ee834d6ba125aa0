/*
 * A WPF page that collects up to five ten-digit pro numbers, each typed on its own on-screen
 * numeric keypad. It either passes them to a confirmation page for locking or, after the user
 * confirms, unlocks them through the bill presenter. Each text box has a keypad, an attach flag
 * and a message label. The page subscribes to a keypad's UpdateSealText when that keypad is opened
 * and unsubscribes once ten characters arrive. Both buttons run the same per-box validation, join
 * the filled boxes into a comma-terminated list, and report results in modal alert popups.
 */
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.Controls;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DockSupervisor.View;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmLockBills.xaml
    /// </summary>
    public partial class frmLockBills : Page, IBillView
    {
        /// <summary>
        /// Built with this page as its view; only the unlock path calls it.
        /// </summary>
        BillPresenter billPresenter;
        private LoginType _logintype;
        /// <summary>
        /// One keypad per text box, created once in the constructor and reused on every click
        /// rather than rebuilt each time.
        /// </summary>
        NumericKeyPad keyPad1;
        NumericKeyPad keyPad2;
        NumericKeyPad keyPad3;
        NumericKeyPad keyPad4;
        NumericKeyPad keyPad5;
        /// <summary>
        /// True while the matching UpdateFloorText handler is subscribed to its keypad. This stops
        /// repeated clicks from adding the same handler twice, which would run it twice per
        /// keystroke update.
        /// </summary>
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;

        public frmLockBills()
        {
            InitializeComponent();
            billPresenter = new BillPresenter(this);
            hedearOpenUnloadPnl.OnButtonClick += new WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);

            // Reads the login type stored application-wide; if the cast yields null, the property
            // getter later supplies a fresh LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];

            keyPad1 = new NumericKeyPad();
            keyPad2 = new NumericKeyPad();
            keyPad3 = new NumericKeyPad();
            keyPad4 = new NumericKeyPad();
            keyPad5 = new NumericKeyPad();
        }
        #region Properties
        /// <summary>
        /// Lazily creates a default LoginType so readers of this property never get null.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if (_logintype == null)
                {
                    _logintype = new LoginType();
                }
                return _logintype;
            }
            set { _logintype = value; }
        }

        #endregion

        /// <summary>
        /// Header back button; goes back only when the navigation journal has an earlier page.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Subscribes the box-1 handler only if the flag says it is not already attached, then
        /// shows keypad 1 modally, so this call blocks until the keypad closes.
        /// </summary>
        private void BdrKeyPad1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (flag1 == false)
            {
                keyPad1.UpdateSealText += UpdateFloorText1;
                flag1 = true;
            }
            keyPad1.ShowDialog();
        }

        private void BdrKeyPad2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (flag2 == false)
            {
                keyPad2.UpdateSealText += UpdateFloorText2;
                flag2 = true;
            }
            keyPad2.ShowDialog();
        }
        private void BdrKeyPad3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (flag3 == false)
            {
                keyPad3.UpdateSealText += UpdateFloorText3;
                flag3 = true;
            }
            keyPad3.ShowDialog();
        }
        private void BdrKeyPad4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (flag4 == false)
            {
                keyPad4.UpdateSealText += UpdateFloorText4;
                flag4 = true;
            }
            keyPad4.ShowDialog();
        }
        private void BdrKeyPad5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (flag5 == false)
            {
                keyPad5.UpdateSealText += UpdateFloorText5;
                flag5 = true;
            }
            keyPad5.ShowDialog();
        }


        /// <summary>
        /// Mirrors each keypad update into box 1. At exactly ten characters it unsubscribes, clears
        /// the flag and closes the keypad, so the next click re-subscribes. If the keypad is closed
        /// before ten characters, the handler and flag stay set, and reopening does not subscribe a
        /// second time.
        /// </summary>
        private void UpdateFloorText1(string text)
        {
            txtPro1.Text = text;
            if (txtPro1.Text.Length == 10)
            {
                keyPad1.UpdateSealText -= UpdateFloorText1;
                flag1 = false;
                keyPad1.Close();
            }
        }
        private void UpdateFloorText2(string text)
        {
            txtPro2.Text = text;
            if (txtPro2.Text.Length == 10)
            {
                keyPad2.UpdateSealText -= UpdateFloorText2;
                flag2 = false;
                keyPad2.Close();
            }
        }
        private void UpdateFloorText3(string text)
        {
            txtPro3.Text = text;
            if (txtPro3.Text.Length == 10)
            {
                keyPad3.UpdateSealText -= UpdateFloorText3;
                flag3 = false;
                keyPad3.Close();
            }
        }
        private void UpdateFloorText4(string text)
        {
            txtPro4.Text = text;
            if (txtPro4.Text.Length == 10)
            {
                keyPad4.UpdateSealText -= UpdateFloorText4;
                flag4 = false;
                keyPad4.Close();
            }
        }
        private void UpdateFloorText5(string text)
        {
            txtPro5.Text = text;
            if (txtPro5.Text.Length == 10)
            {
                keyPad5.UpdateSealText -= UpdateFloorText5;
                flag5 = false;
                keyPad5.Close();
            }
        }
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            ClearInputBoxes();
        }
        /// <summary>
        /// Resets all five rows: each keypad's own value via clearValue, the text box and the error
        /// label. Also run after a successful unlock.
        /// </summary>
        private void ClearInputBoxes()
        {
            keyPad1.clearValue();
            txtPro1.Text = "";
            lblmsg1.Content = "";

            keyPad2.clearValue();
            txtPro2.Text = "";
            lblmsg2.Content = "";

            keyPad3.clearValue();
            txtPro3.Text = "";
            lblmsg3.Content = "";

            keyPad4.clearValue();
            txtPro4.Text = "";
            lblmsg4.Content = "";

            keyPad5.clearValue();
            txtPro5.Text = "";
            lblmsg5.Content = "";
        }

        /// <summary>
        /// Calls isValidBill on every box without stopping at the first failure, so each invalid
        /// box gets its own message.
        /// </summary>
        private void BtnLockBills_Click(object sender, RoutedEventArgs e)
        {
            bool validform = true;

            if (!isValidBill(txtPro1, lblmsg1))
            {
                validform = false;
            }
            if (!isValidBill(txtPro2, lblmsg2))
            {
                validform = false;
            }
            if (!isValidBill(txtPro3, lblmsg3))
            {
                validform = false;
            }
            if (!isValidBill(txtPro4, lblmsg4))
            {
                validform = false;
            }
            if (!isValidBill(txtPro5, lblmsg5))
            {
                validform = false;
            }
            if (validform)
            {
                StringBuilder Bills = new StringBuilder();
                // Each non-empty box adds its text plus a comma. For example, boxes 1 and 3
                // holding 1234567890 and 2222222222 give "1234567890,2222222222,".
                Bills.Append(txtPro1.Text != "" ? txtPro1.Text + "," : "");
                Bills.Append(txtPro2.Text != "" ? txtPro2.Text + "," : "");
                Bills.Append(txtPro3.Text != "" ? txtPro3.Text + "," : "");
                Bills.Append(txtPro4.Text != "" ? txtPro4.Text + "," : "");
                Bills.Append(txtPro5.Text != "" ? txtPro5.Text + "," : "");
                if (Bills.ToString() != "")
                {
                    // The confirmation page receives the list with its trailing comma still
                    // attached; the unlock path trims it instead.
                    frmLockBillsConfirmation frmLockBillsConfirmationPage = new frmLockBillsConfirmation(Bills.ToString());
                    // NavigationService is null when the page is not hosted in a navigation
                    // container, and then nothing happens.
                    if (NavigationService != null)
                    {
                        NavigationService.Navigate(frmLockBillsConfirmationPage);
                    }
                }
                else
                {
                    // All boxes were valid but empty, so there is nothing to lock.
                    MsgBox("Please enter a pro number", "MobileSupervisor");
                }
            }
        }



        /// <summary>
        /// An empty box counts as valid and clears its label. Ten characters must convert to an
        /// Int64 greater than zero. Any other non-empty length sets the label and fails. Text is
        /// trimmed first, so " 123456789" has length 9 and is rejected.
        /// </summary>
        private bool isValidBill(TextBox txtBox, Label lblMsg)
        {
            try
            {
                string tryvalue = txtBox.Text.Trim();
                if (tryvalue != "" && tryvalue.Length == 10)
                {
                    // A ten-character value with non-digits makes Convert.ToInt64 throw, which the
                    // catch turns into false. "0000000000" converts to 0, fails this test and
                    // falls through to the false below.
                    if (Convert.ToInt64(tryvalue) / 1 > 0)
                    {
                        lblMsg.Content = "";
                        return true;
                    }
                }
                else
                {
                    if (tryvalue == "")
                    {
                        lblMsg.Content = "";
                        return true;
                    }
                    else
                    {
                        lblMsg.Content = "Invalid Pro Number.";
                        return false;
                    }
                }
                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Shows a modal alert and returns the dialog result. With OkButton the buttons read YES
        /// and NO. The cancel button is hidden unless DisplayCancelButton is true, so plain notices
        /// offer only one button.
        /// </summary>
        public Boolean MsgBox(string DialogMsg, string title, Boolean DisplayCancelButton = false, Boolean OkButton = false)
        {
            frmAlertPopUp objDialog = new frmAlertPopUp(DialogMsg, title);

            if (OkButton)
            {
                objDialog.BtnOKText = "YES";
                objDialog.BtnCancelText = "NO";
            }

            if (!DisplayCancelButton)
            {
                objDialog.DisplayCancel = Visibility.Hidden;
            }
            return objDialog.ShowDialog().Value;
        }
        /// <summary>
        /// Validates exactly as the lock handler does, but finishes the unlock on this page through
        /// the presenter instead of navigating.
        /// </summary>
        private void BtnUnlockBills_Click(object sender, RoutedEventArgs e)
        {
            bool validform = true;
            if (!isValidBill(txtPro1, lblmsg1))
            {
                validform = false;
            }
            if (!isValidBill(txtPro2, lblmsg2))
            {
                validform = false;
            }
            if (!isValidBill(txtPro3, lblmsg3))
            {
                validform = false;
            }
            if (!isValidBill(txtPro4, lblmsg4))
            {
                validform = false;
            }
            if (!isValidBill(txtPro5, lblmsg5))
            {
                validform = false;
            }
            Alertpanel Alertpanel = new Alertpanel();
            StringBuilder Bills = new StringBuilder();
            if (validform)
            {
                Bills.Append(txtPro1.Text != "" ? txtPro1.Text + "," : "");
                Bills.Append(txtPro2.Text != "" ? txtPro2.Text + "," : "");
                Bills.Append(txtPro3.Text != "" ? txtPro3.Text + "," : "");
                Bills.Append(txtPro4.Text != "" ? txtPro4.Text + "," : "");
                Bills.Append(txtPro5.Text != "" ? txtPro5.Text + "," : "");
                // Every box was empty; there is nothing to send, so the user is told and the
                // method stops before the confirmation prompt.
                if (Bills.ToString() == "")
                {
                    MsgBox("Please enter a pro number", "MobileSupervisor");
                    return;
                }

                // Passes true for DisplayCancelButton so the user can back out; a false result
                // skips the unlock entirely.
                if (MsgBox("Press Ok to unlock selected bills", "Unlock Bills", true))
                {
                    try
                    {
                        string Status = string.Empty;
                        // Drops the final comma, turning "1234567890,2222222222," into
                        // "1234567890,2222222222" before it goes to the presenter.
                        string Billsnus = (Bills.ToString()).Substring(0, Bills.Length - 1);

                        // The presenter fills Status by reference and returns a table of reasons;
                        // this page treats "N" as success.
                        DataTable dtReasons = billPresenter.UnlockBills(ref Status, Billsnus);
                        if (Status == "N")
                        {
                            MsgBox("Bills Unlocked successfully", "MobileSupervisor");
                            ClearInputBoxes();
                        }
                        else
                        {
                            // On any other status, each reason row's HELPMESSAGE is trimmed and
                            // its "Invalid Bill Number (" prefix removed. If the table has no
                            // rows, no message is shown.
                            if (dtReasons.Rows.Count > 0)
                            {
                                String Strinvalidprovalue = "Invalid Bill Number : ";
                                for (int i = 0; i < dtReasons.Rows.Count; i++)
                                {
                                    Strinvalidprovalue = Strinvalidprovalue + dtReasons.Rows[i]["HELPMESSAGE"].ToString().Trim().Replace("Invalid Bill Number (", "") + ", ";
                                }
                                // Removes the trailing ", " left by the loop, so rows A and B
                                // yield "Invalid Bill Number : A, B".
                                Strinvalidprovalue = Strinvalidprovalue.Substring(0, Strinvalidprovalue.Length - 2);
                                MsgBox(Strinvalidprovalue, "MobileSupervisor");
                            }
                        }
                    }

                    catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
                    {
                        // Data-layer failures go through DataLayerException, which swaps
                        // communication errors for a network message.
                        DataLayerException(ex);

                    }
                    catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ex)
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");

                    }
                    catch (Exception ex)
                    {
                        // The text names this class and a fixed method label, followed by the
                        // exception message.
                        string message = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:MenuItem_Click Errormessage: " + ex.Message;
                        MsgBox(message, "MobileSupervisor");
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a message from the CODE of the first row only, so the table must hold at least
        /// one row. FMA0002 gets fixed text and FMA0027 shows the row's own HELPMESSAGE. The other
        /// listed codes use ErrorCodes descriptions, and any other code gets a generic notice with
        /// the help message appended.
        /// </summary>
        private void showError(DataTable dtReasons)
        {
            Alertpanel Alertpanel = new Alertpanel();
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")
            {
                MsgBox("Something Has Changed - Please Refresh", "MobileSupervisor");
                return;
            }
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
            {
                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                return;
            }
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")
            {
                MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                return;
            }
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")
            {
                MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
                return;
            }
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")
            {
                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                return;
            }
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")
            {
                MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                return;
            }
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")
            {
                MsgBox(dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                return;
            }
            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
        }

        /// <summary>
        /// Matches the substring "communication error" case-sensitively. On a match it shows the
        /// NETWORKERROR description instead of the raw message; any other error text is shown as
        /// is.
        /// </summary>
        private void DataLayerException(ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
        {
            Alertpanel Alertpanel = new Alertpanel();
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                return;
            }
            MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
        }
    }
}
