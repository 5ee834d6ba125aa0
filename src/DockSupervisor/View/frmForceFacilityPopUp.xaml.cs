/*
 * Shows a confirmation popup over a trailer-selection window and runs one of three forced changes
 * for a trailer: force to a facility, force to a manifest status, or set a manifest as active. The
 * constructor keeps the trailer, manifest and parent window and picks the title, message and
 * override checkbox from `type`. Touch and mouse OK both go through buttonOKClick, which calls
 * DoorPresenter or ManifestPresenter and branches on the returned result code. On success the
 * popup closes and calls the parent's BindData so the trailer list is reloaded. Failures stay in
 * the popup as inline text or appear as alert dialogs.
 */
using System;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using DataLayerCustomException = ZaltatecIT.ExceptionHelper.DataLayerCustomException;
using ServiceLayerCustomException = ZaltatecIT.ExceptionHelper.ServiceLayerCustomException;
using System.Windows;
using System.Windows.Input;

namespace DockSupervisor.View
{
    public partial class frmForceFacilityPopUp: IDoorview,IManifestView
    {
        /// <summary>
        /// Handles the facility action; it is built with this window as its view.
        /// </summary>
        private readonly DoorPresenter doorPresenter;
        /// <summary>
        /// Handles the status and active-manifest actions; it is built with this window as its
        /// view.
        /// </summary>
        private readonly ManifestPresenter manifestPresenter;
        public string facility { get; set; }
        /// <summary>
        /// Backing field for objLoginType; it may be null until the getter first runs.
        /// </summary>
        private LoginType _logintype;
        private string unit;
        /// <summary>
        /// Parent window, used to rebind its data and to show warning text in its lblsuccess label
        /// after an action.
        /// </summary>
        private frmSelectTrailer objFrmSelectTrailer;
        public LoginType objLoginType
        {
            get
            {
                // Lazily creates an empty LoginType, so callers never get null even when the
                // application property was missing.
                return _logintype ?? (_logintype = new LoginType());
            }
            set
            {
                _logintype = value;
            }
        }
        /// <summary>
        /// Selects the action: "facility", "status", or anything else, which the constructor and
        /// click handler both treat as set-active-manifest.
        /// </summary>
        public string type { get; set; }
        public string manifestNumber { get; set; }
        public string localManifestStatusCode { get; set; }
        /// <summary>
        /// Kept as a string and converted to long only when a manifest action runs.
        /// </summary>
        public string manifestId { get; set; }

        public frmForceFacilityPopUp(frmSelectTrailer ObjFrmSelectTrailer, string Unit, string Facility, string Type, string ManifestNumber, string LocalManifestStatusCode, string ManifestId)
        {
            // The parent is stored before InitializeComponent so it is ready before any event can
            // fire.
            objFrmSelectTrailer = ObjFrmSelectTrailer;
            InitializeComponent();
            doorPresenter = new DoorPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            unit = Unit;
            facility = Facility;
            manifestNumber = ManifestNumber;
            manifestId = ManifestId;
            type = Type;
            localManifestStatusCode = LocalManifestStatusCode;
            // A missing application property casts to null, and the objLoginType getter then
            // replaces it with a new LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // The override checkbox and its label are shown only for the facility action, because
            // only that call takes an override flag.
            if(type == "facility")
            {
                txtMessage.Text = "Press OK to force trailer " + unit + " to facility " + facility + ".";
                txtTitle.Text = "Force Facility";
                chkboxOverride.Visibility = System.Windows.Visibility.Visible;
                lblOverride.Visibility = System.Windows.Visibility.Visible;
            }
            else if (type == "manifest")
            {
                txtMessage.Text = "Set manifest " + manifestNumber + " as the active manifest for trailer " + unit + ".";
                txtTitle.Text = "Set Active Manifest";
                chkboxOverride.Visibility = System.Windows.Visibility.Collapsed;
                lblOverride.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Any other type, including "status", gets the force-status wording, which uses
                // the status code and manifest number.
                txtMessage.Text = "Force Trailer " + unit + " to status " + localManifestStatusCode + " for use with manifest " + manifestNumber + ".";
                txtTitle.Text = "Force Status";
                chkboxOverride.Visibility = System.Windows.Visibility.Collapsed;
                lblOverride.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


        #region Events
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            buttonOKClick(sender);
        }

        private void btnOK_TouchUp(object sender, TouchEventArgs e)
        {
            buttonOKClick(sender);
        }

        /// <summary>
        /// Shared by the click and touch handlers. Each action follows the same three-way result
        /// pattern. "N" closes the popup and rebinds the parent. "W" puts the first row's
        /// HELPMESSAGE on the parent, then closes and rebinds. Any other code writes HELPMESSAGE
        /// into txtErrorMessage and leaves the popup open for another try.
        /// </summary>
        private void buttonOKClick(object sender)
        {
            try
            {
                if (type == "facility")
                {
                    // A visible Cancel button means the action has not been confirmed yet. When
                    // Cancel is hidden, OK only closes the popup and refreshes the parent.
                    if (btnCancel.Visibility == System.Windows.Visibility.Visible)
                    {
                        string result = string.Empty;
                        string overrideValue;
                        if (chkboxOverride.IsChecked == true)
                        {
                            // The override is sent as a "Y"/"N" flag. An unchecked or
                            // indeterminate (null) checkbox both give "N".
                            overrideValue = "Y";
                        }
                        else
                        {
                            overrideValue = "N";
                        }
                        // `result` is filled through the ref parameter. The returned table is read
                        // only on the "W" and error paths, where row 0 must exist.
                        DataTable ds = doorPresenter.ForceTrailerFacility(ref result,unit, overrideValue);
                        if (result == "N")
                        {
                            this.Close();
                            objFrmSelectTrailer.BindData();
                        }
                        else if (result == "W")
                        {
                            objFrmSelectTrailer.lblsuccess.Content = ds.Rows[0]["HELPMESSAGE"].ToString().Trim();
                            // Cancel is collapsed before closing, so a later OK on this popup
                            // would skip the service call.
                            btnCancel.Visibility = System.Windows.Visibility.Collapsed;
                            txtErrorMessage.Text = "";
                            this.Close();
                            objFrmSelectTrailer.BindData();
                        }
                        else
                        {
                            txtErrorMessage.Text = ds.Rows[0]["HELPMESSAGE"].ToString().Trim();
                        }
                    }
                    else
                    {
                        this.Close();
                        objFrmSelectTrailer.BindData();
                    }
                }
                else if (type == "status")
                {
                    if (btnCancel.Visibility == System.Windows.Visibility.Visible)
                    {
                        string result = string.Empty;
                        // A non-numeric manifestId throws FormatException, which the general catch
                        // reports. A null id converts to 0.
                        long lId = Convert.ToInt64(manifestId);
                        DataTable dt =manifestPresenter.ForceManifestTrailerStatus(ref result, lId);
                        if (result == "N")
                        {
                            this.Close();
                            objFrmSelectTrailer.BindData();
                        }
                        else if (result == "W")
                        {
                            objFrmSelectTrailer.lblsuccess.Content = dt.Rows[0]["HELPMESSAGE"].ToString().Trim();
                            btnCancel.Visibility = System.Windows.Visibility.Collapsed;
                            txtErrorMessage.Text = "";
                            this.Close();
                            objFrmSelectTrailer.BindData();
                        }
                        else
                        {
                            txtErrorMessage.Text = dt.Rows[0]["HELPMESSAGE"].ToString().Trim();
                        }
                    }
                    else
                    {
                        this.Close();
                        objFrmSelectTrailer.BindData();
                    }
                }
                else
                {
                    if (btnCancel.Visibility == System.Windows.Visibility.Visible)
                    {
                        long lId = Convert.ToInt64(manifestId);
                        string result = string.Empty;
                        DataTable ds = manifestPresenter.SetActiveManifestForTrailer(ref result, lId);
                        if (result == "N")
                        {
                            this.Close();
                            // The popup closes before the success dialog. The parent is rebound
                            // only if the dialog returns true, and that dialog shows an OK button
                            // and no Cancel.
                            if (MsgBox("Manifest " + manifestNumber + " set as active for trailer " + unit + " successfully.", "Active manifest", false, true))
                            {
                                objFrmSelectTrailer.BindData();
                            }
                        }
                        else if (result == "W")
                        {
                            objFrmSelectTrailer.lblsuccess.Content = ds.Rows[0]["HELPMESSAGE"].ToString().Trim();
                            btnCancel.Visibility = System.Windows.Visibility.Collapsed;
                            txtErrorMessage.Text = "";
                            this.Close();
                            objFrmSelectTrailer.BindData();
                        }
                        else
                        {
                            txtErrorMessage.Text = ds.Rows[0]["HELPMESSAGE"].ToString().Trim();
                        }
                    }
                    else
                    {
                        this.Close();
                        objFrmSelectTrailer.BindData();
                    }
                }
            }
            catch (DataLayerCustomException DLEx)
            {
                // Data-layer errors go through DataLayerException, which turns communication
                // failures into the network error description.
                DataLayerException(DLEx);
            }
            catch (ServiceLayerCustomException ServiceEx)
            {
                MsgBox(ServiceEx.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported with the view, class and method name added to
                // the message.
                string errormessage = "ViewName: MobileSupervisor.View ClassType:" + GetType().Name + " MethodName:buttonOKClick Errormessage: " + ex.Message;
                MsgBox(errormessage, "MobileSupervisor");
            }
                     
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            buttonCancelClick(sender);
        }

        private void btnCancel_TouchUp(object sender, TouchEventArgs e)
        {
            buttonCancelClick(sender);
        }

        /// <summary>
        /// Closes the popup without calling any presenter or rebinding the parent.
        /// </summary>
        private void buttonCancelClick(object sender)
        {
            this.Close();
        }

        #endregion Events

        private void DataLayerException(DataLayerCustomException ex)
        {
            // The match is case-sensitive on the exception's Errormessage text.
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
            }
            else
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
            }
        }

        /// <summary>
        /// Maps the CODE of the first row to a description from ErrorCodes. Unrecognised codes get
        /// a generic message with HELPMESSAGE appended. An empty table would throw on Rows[0].
        /// </summary>
        private void showError(DataTable dtReasons)
        {
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
            }
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
            }
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
            }
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
            }
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
            }
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")
            {
                MsgBox(MobileSupervisor.View.ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor");
            }
            else
            {
                MsgBox("Unknown Error. Please contact Help Desk if error continues. "+ dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
            }
        }

        /// <summary>
        /// Shows a modal frmAlertPopUp and returns its dialog result. The OK text is set to "OK"
        /// only when OkButton is true. The cancel button is collapsed unless DisplayCancelButton is
        /// true. The cancel text is always set to "NO".
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            MobileSupervisor.View.frmAlertPopUp MsgControl = new MobileSupervisor.View.frmAlertPopUp(DialogMsg, title);
            if (OkButton)
            {
                MsgControl.BtnOKText = "OK";
            }
            MsgControl.BtnCancelText = "NO";
            if (!DisplayCancelButton)
            {
                MsgControl.DisplayCancel = Visibility.Collapsed;
            }
            return MsgControl.ShowDialog().Value;

        }
    }
}
