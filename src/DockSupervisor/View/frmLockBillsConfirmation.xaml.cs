/*
 * Implements a page that confirms locking one or more freight bills to a door or bay on a
 * manifest. The user enters a door or bay number on a numeric keypad and picks bay or door.
 * DisplayManifestHeader then searches for the manifest and fills three grids from the same result,
 * which enables the OK button. BtnOkay_Click sends the bills, location, zone and sequence to
 * BillPresenter.LockBills. On success the page navigates on to a form that depends on how the bill
 * list arrived. Otherwise it lists the rejected bills and goes back.
 */
namespace DockSupervisor.View
{
    using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
    using ZaltatecIT.MobileSupervisor.Presenters;
    using System;
    using System.Data;
    using ZaltatecIT.MobileSupervisor.Services.Entities;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using DataLayerCustomException = ZaltatecIT.ExceptionHelper.DataLayerCustomException;
    using ServiceLayerCustomException = ZaltatecIT.ExceptionHelper.ServiceLayerCustomException;
    using MobileSupervisor.View;

    public partial class frmLockBillsConfirmation :  Page, IManifestView, IBillView
    {
        /// <summary>
        /// A single keypad instance is reused for every entry, so its event subscription is managed
        /// by flag1.
        /// </summary>
        NumericKeyPad keyPad1;
        private ManifestPresenter manifestPresenter;
        private BillPresenter billPresenter;
        private LoginType _logintype;
        /// <summary>
        /// True while UpdateFloorText1 is subscribed to the keypad, so repeated taps do not add
        /// duplicate handlers.
        /// </summary>
        private bool flag1;
        /// <summary>
        /// Comma-separated bill numbers with hyphens removed, sent to LockBills as one string.
        /// </summary>
        string _bills = "";
        /// <summary>
        /// 1 when the bill string ended with a comma, which leads to frmLockBills after success. 2
        /// otherwise, which leads to frmFreightBill for that bill.
        /// </summary>
        int redirectionFlag;

        public frmLockBillsConfirmation(string Bills)
        {
            InitializeComponent();
            keyPad1 = new NumericKeyPad();
            hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;
            this.manifestPresenter = new ManifestPresenter(this);
            this.billPresenter = new BillPresenter(this);
            this.objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // Hyphens are stripped from the bill numbers before they are stored.
            if (Bills.Contains("-"))
            {
                Bills = Bills.Replace("-", "");
            }
            // Bills must be non-empty, or Substring throws. For example, "12-34,56-78," becomes
            // "1234,5678" with redirectionFlag 1, and "12-34" becomes "1234" with redirectionFlag
            // 2.
            if (Bills.Substring(Bills.Length - 1, 1) == ",")
            {
                this._bills = Bills.Substring(0, Bills.Length - 1);
                redirectionFlag = 1;
            }
            else
            {
                this._bills = Bills;
                redirectionFlag = 2;
            }
        }

        public LoginType objLoginType
        {
            set
            {
                this._logintype = value;
            }
            get
            {
                // Lazily creates an empty LoginType, so a missing application property never
                // yields null.
                if (_logintype == null)
                {
                    _logintype = new LoginType();
                }
                return _logintype;
            }
        }


        #region Button Click Events

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.DisplayManifestHeader();
        }
        /// <summary>
        /// The keypad calls this on each update. At 11 characters it unsubscribes, resets flag1 and
        /// closes the keypad, so the next tap subscribes again.
        /// </summary>
        private void UpdateFloorText1(string text)
        {
            this.txtDoorOrBay.Text = text;

            if (this.txtDoorOrBay.Text.Length == 11)
            {
                keyPad1.UpdateSealText -= new NumericKeyPad.DelUpdateSealText(UpdateFloorText1);
                flag1 = false; keyPad1.Close();
            }
        }
        /// <summary>
        /// Subscribes only when not already subscribed, then shows the keypad modally.
        /// </summary>
        private void BdrKeyPad3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!flag1)
            {
                keyPad1.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText1);
                flag1 = true;
            }
            keyPad1.ShowDialog();
        }

        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
        /// <summary>
        /// The door or bay text must parse as an Int32, otherwise FormatException reaches the
        /// general catch. The sequence is passed 1-based from the combo index, so no selection
        /// gives 0.
        /// </summary>
        private void BtnOkay_Click(object sender, RoutedEventArgs e)
        {
            string errormessage = string.Empty;
            try
            {
                string result = string.Empty;
                string rbValue = string.Empty;
                if (rbtnBay.IsChecked == true)
                {
                    rbValue = "B";
                }
                else
                {
                    rbValue = "D";
                }

                DataTable dt = billPresenter.LockBills(ref result, Convert.ToInt32(txtDoorOrBay.Text.Trim()), rbValue, cmbZone.Text, cmbSequence.SelectedIndex + 1, "*", _bills);
                // Success requires both a null table and result "N". A returned table means some
                // bills were rejected.
                if (dt == null && result == "N")
                {
                    if (redirectionFlag == 1)
                    {
                        // The dialog's return value is ignored here, so navigation follows as soon
                        // as it closes.
                        MsgBox("Bills locked successfully", "MobileSupervisor");
                        frmLockBills FormLockBills = new frmLockBills();
                        if (this.NavigationService != null)
                        {
                            this.NavigationService.Navigate(FormLockBills);
                        }
                    }
                    else
                    {
                        MsgBox("Bill locked successfully", "MobileSupervisor");
                        frmFreightBill FormFreightBill = new frmFreightBill(_bills);
                        if (this.NavigationService != null)
                        {
                            this.NavigationService.Navigate(FormFreightBill);
                        }
                    }
                }
                else if(dt.Rows.Count > 0)
                {
                    string invalidBills = "Invalid Bill Number : ";
                    for(int i=0; i < dt.Rows.Count; i++)
                    {
                        // Removes the "Invalid Bill Number (" prefix from each HELPMESSAGE,
                        // collects the rest, and separates the entries with ", ".
                        invalidBills = invalidBills + dt.Rows[i]["HELPMESSAGE"].ToString().Trim().Replace("Invalid Bill Number (","") + ", ";
                    }
                    // Drops the final ", " that the loop added after the last entry.
                    invalidBills = invalidBills.Substring(0, invalidBills.Length-2);
                    // The page goes back only when the alert returns true.
                    if (MsgBox(invalidBills, "MobileSupervisor"))
                    {
                        if (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.GoBack();
                        }
                    }
                }
            }
            catch (DataLayerCustomException DLEx)
            {
                if (DLEx.Errormessage.Contains("communication error"))
                {
                    MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(DLEx.Errormessage, "DataLayerCustomException");
                }
            }
            catch (ServiceLayerCustomException ServiceEx)
            {
                MsgBox(ServiceEx.Errormessage + " Please contact Help Desk.", "MobileSupervisor");
            }
            catch (Exception ex)
            {
                errormessage = "ViewName: DOCKAutomation.View ClassType:" + GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                MsgBox(errormessage + " Please contact Help Desk.", "MobileSupervisor");
            }
        }

        /// <summary>
        /// Listed codes and any non-empty HELPMESSAGE both show HELPMESSAGE from the first row.
        /// Only an empty HELPMESSAGE with an unlisted code falls back to the FMA9999 description.
        /// </summary>
        private void showError(DataTable dtReasons)
        {
            string title = "MobileSupervisor";
            string code = dtReasons.Rows[0]["CODE"].ToString();
            if (code == "FMA0003" || code == "FMA0004" || code == "FMA9997" || code == "FMA9999" || code == "FMA0007" || code == "FMA0027" || code == "FMA0174")
            {
                MsgBox(dtReasons.Rows[0]["HELPMESSAGE"].ToString(), title);
            }
            else if (dtReasons.Rows[0]["HELPMESSAGE"].ToString() != "")
            {
                MsgBox(dtReasons.Rows[0]["HELPMESSAGE"].ToString(), title);
            }
            else
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA9999").ToString(), title);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
        #endregion Button Click Events

        /// <summary>
        /// Shows a modal frmAlertPopUp and returns its result. Unlike the popup window's version,
        /// the OK text here is "YES". The cancel button is hidden, not collapsed, so it keeps its
        /// layout space.
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            frmAlertPopUp MsgControl = new frmAlertPopUp(DialogMsg, title);
            if (OkButton)
            {
                MsgControl.BtnOKText = "YES";
            }
            MsgControl.BtnCancelText = "NO";
            if (!DisplayCancelButton)
            {
                MsgControl.DisplayCancel = System.Windows.Visibility.Hidden;
            }
            return MsgControl.ShowDialog().Value;

        }

        /// <summary>
        /// Needs a non-empty door or bay number and sends it trimmed with "B" or "D". Only a
        /// non-empty table with result "N" fills the header.
        /// </summary>
        private void DisplayManifestHeader()
        {
            if (txtDoorOrBay.Text != null && txtDoorOrBay.Text != string.Empty)
            {
                string errormessage = string.Empty;
                try
                {
                    string result = string.Empty;
                    string rbValue = string.Empty;
                    if (rbtnBay.IsChecked == true)
                    {
                        rbValue = "B";
                    }
                    else
                    {
                        rbValue = "D";
                    }
                    
                    DataTable ds = manifestPresenter.searchManifest(ref result, txtDoorOrBay.Text.Trim(), rbValue);
                    if (ds.Rows.Count > 0 && result == "N")
                    {
                        // The manifest number and unit come from the first row only, while all
                        // rows feed the grids.
                        ManifestNumber.Text = ds.Rows[0]["MANIFESTNUMBER"].ToString();
                        TrailerNumber.Text = ds.Rows[0]["UNIT"].ToString();
                        // All three grids share the same DefaultView, so they show the same rows.
                        dataGrid.ItemsSource = ds.DefaultView;
                        dg_Loaded.ItemsSource = ds.DefaultView;
                        dg_Pending.ItemsSource = ds.DefaultView;
                        txtWarning.Visibility = Visibility.Visible;
                        pnldg1.Visibility = Visibility.Visible;
                        pnlManifest.Visibility = Visibility.Visible;
                        pnldgLoaded.Visibility = Visibility.Visible;
                        // OK is enabled only after a successful search, which ties locking to a
                        // found manifest.
                        btnOkay.IsEnabled = true;
                    }
                    else
                    {
                        MsgBox("Manifest not found", "Mobile Manager");
                    }
                }
                catch (DataLayerCustomException DLEx)
                {
                    if (DLEx.Errormessage.Contains("communication error"))
                    {
                        MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                    }
                    else
                    {
                        MsgBox(DLEx.Errormessage, "DataLayerCustomException");
                    }
                }
                catch (ServiceLayerCustomException ServiceEx)
                {
                    MsgBox(ServiceEx.Errormessage + " Please contact Help Desk.", "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    errormessage = "ViewName: DOCKAutomation.View ClassType:" + GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(errormessage + " Please contact Help Desk.", "MobileSupervisor");
                }
            }
            else
            {
                MsgBox("Please enter bay or door number", "MobileSupervisor");
            }
        }
    }
}
