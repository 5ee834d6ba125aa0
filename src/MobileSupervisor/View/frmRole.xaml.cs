/*
 * Implements a page where a logged-in user picks a role, then a region and a facility when needed,
 * and switches the active session to that combination through RolePresenter. The login state is
 * read from Application.Current.Properties when the page is built and written back only after the
 * server accepts the switch. The three grids share one set of paging fields (startIndex,
 * PageIndex, TotalRecords). Each Bind method fetches up to MaxPageSize rows into a DataTable
 * field, and its Get*DataTable helper cuts out the current page of PageSize rows. Which grid is
 * visible, together with NextCount, decides what the Go, Back, Next and Previous buttons act on. A
 * result code other than "N" is looked up in the first row's CODE column, and listed codes and
 * caught exceptions are shown through MsgBox.
 */
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZaltatecIT.ExceptionHelper;
using MobileSupervisor.View.CommonShared;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmRole.xaml
    /// </summary>
    public partial class frmRole : System.Windows.Controls.Page, IRoleview
    {
        /// <summary>
        /// Created in the constructor before the first bind, because every Bind method calls
        /// through it; GetProfileRoles replaces it with a fresh instance.
        /// </summary>
        private RolePresenter rolePresenter;
        /// <summary>
        /// The getter creates an empty LoginType when the backing field is null, so reads through
        /// this property never yield null even if null was assigned.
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
            set
            {
                _logintype = value;
            }
        }
        private LoginType _logintype;
        /// <summary>
        /// One-based number of the page shown in the visible grid, passed to
        /// CommonMethods.SetPagination; the Next and Previous handlers move it by one in step with
        /// startIndex.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Row count of the full result behind the visible grid, set as a side effect of each
        /// Get*DataTable call, so it always describes the grid bound last.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based offset of the first shown row within the full DataTable; it is shared by all
        /// three grids, so it is reset to 0 whenever a different grid is brought up.
        /// </summary>
        private int startIndex { get; set; }
        /// <summary>
        /// RoleID, RegionID and FacilityID start as the current login's IDs and are overwritten by
        /// the user's picks; btnGo_Click compares them with objLoginType to decide whether a
        /// session switch is needed.
        /// </summary>
        private Int64 RoleID { get; set; }
        private Int64 RegionID { get; set; }
        /// <summary>
        /// Region type of the chosen role; 0 sends the flow to the regions grid, 1 leaves the
        /// region out of the status label, and the value filters both the region and facility
        /// queries.
        /// </summary>
        private Int64 RegionTypeID { get; set; }
        /// <summary>
        /// Taken from the chosen role row and written into the login object just before the switch
        /// call.
        /// </summary>
        private int ProfileRoleID { get; set; }
        /// <summary>
        /// Set in GetRolesDataTable from a row flagged as default on the page being sliced.
        /// </summary>
        private Int64 DefaultRegionTypeID { get; set; }
        private string DefaultRoleName { get; set; }
        private Int64 FacilityID { get; set; }
        /// <summary>
        /// Full results of the latest query for each grid. Each paging step goes back through the
        /// matching Bind method, which queries again before slicing.
        /// </summary>
        private DataTable dtRoles { get; set; }
        private DataTable dtRegions { get; set; }
        private DataTable dtFacilities { get; set; }
        private string strRoleName { get; set; }
        private string strRegionName { get; set; }
        /// <summary>
        /// Row limit requested from the service in every query; paging can only reach rows inside
        /// the set that comes back.
        /// </summary>
        private int MaxPageSize = 1000;
        /// <summary>
        /// Rows per displayed page; with 10 rows the pages start at offsets 0, 4 and 8.
        /// </summary>
        private int PageSize = 4;
        /// <summary>
        /// Step counter for the Go/Back flow: 1 on the roles grid, 2 once a role is chosen, 3 once
        /// the regions grid has been opened; btnBack_Click reads it to pick the grid to return to.
        /// </summary>
        private int NextCount { get; set; }
        /// <summary>
        /// Sets the paging and step state to the first page of the first step, loads the login, and
        /// binds and shows the roles grid.
        /// </summary>
        public frmRole()
        {
            InitializeComponent();
            lblMsg.Content = "";
            strRegionName = "";
            strRoleName = "";
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            NextCount = 1;
            // If the property is missing, the cast yields null and the lazy getter then supplies
            // an empty LoginType, so the three IDs below come from a default object.
            this.objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            this.RoleID = objLoginType.RoleID;
            this.RegionID = objLoginType.RegionID;
            this.FacilityID = objLoginType.FacilityID;
            DefaultRegionTypeID = 0;
            // The presenter must exist before BindRolesData runs, since that call goes through it.
            rolePresenter = new RolePresenter(this);
            BindRolesData();
            // Only the roles grid is visible at first; UpdateStatusAndBind relies on which grid is
            // visible to know what to rebind.
            dgvFacilities.Visibility = Visibility.Hidden;
            dgvRegions.Visibility = Visibility.Hidden;
            dgvRoles.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows a topmost alert popup and turns its dialog result into a bool; any exception,
        /// including a result that does not parse as a bool, makes it return false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp dialog = new frmAlertPopUp(DialogMsg, Title);
                dialog.Topmost = true;
                if (OkButton)
                {
                    // Only OkButton relabels the confirm button to YES.
                    dialog.BtnOKText = "YES";
                }
                // The cancel button text is set to NO every time; DisplayCancelButton only
                // controls whether that button is shown.
                dialog.BtnCancelText = "NO";
                if (DisplayCancelButton == false)
                {
                    dialog.DisplayCancel = Visibility.Hidden;
                }
                // The dialog result is parsed from its string form, so a result that is not "True"
                // or "False" throws and ends in the catch.
                return bool.Parse(dialog.ShowDialog().ToString());
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Steps back one page on whichever grid is visible and rebinds it. The error handling is
        /// the same as in the other handlers: a data-layer "communication error" shows the network
        /// error text, other layer errors show their own message, and anything else shows a message
        /// naming the view, class and handler.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            string ErrorMessage = string.Empty;
            try
            {
                PageIndex -= 1;
                // Moves the offset back one page but clamps it at 0. For example, 8 becomes 4,
                // while 4 or anything below becomes 0.
                if (startIndex > PageSize)
                {
                    startIndex -= PageSize;
                }
                else
                {
                    startIndex = 0;
                }
                UpdateStatusAndBind();
            }
            catch (DataLayerCustomException exe)
            {
                if (exe.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString()
                        , "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException exb)
            {
                MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exa)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                    " MethodName:btnPrev_Click Errormessage: " + exa.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }
        /// <summary>
        /// Steps forward one page on the visible grid and rebinds it, with the same error handling
        /// as btnPrevious_Click.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string ErrorMessage = string.Empty;
            try
            {
                PageIndex += 1;
                // Advances a full page while one more page still starts inside the data. Otherwise
                // the offset snaps to the last multiple of PageSize: with 10 rows and PageSize 4,
                // an offset of 8 stays at (10 / 4) * 4 = 8.
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex += PageSize;
                }
                else
                {
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                UpdateStatusAndBind();
            }
            catch (DataLayerCustomException exe)
            {
                if (exe.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString()
                        , "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                }

            }
            catch (ServiceLayerCustomException exb)
            {
                MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exa)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                    " MethodName:btnNext_Click Errormessage: " + exa.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Rebinds only the first visible grid, checked in the order roles, regions, facilities, so
        /// the paging fields apply to the grid the user is looking at.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            if (dgvRoles.Visibility == Visibility.Visible)
            {
                BindRolesData();
            }
            else if (dgvRegions.Visibility == Visibility.Visible)
            {
                BindRegionsData();
            }
            else if (dgvFacilities.Visibility == Visibility.Visible)
            {
                BindFacilitiesData();
            }
        }
        /// <summary>
        /// Copies the rows for the current page of dtRegions into a new table holding only the
        /// three region columns the grid binds to, and refreshes TotalRecords from the full set.
        /// </summary>
        private DataTable GetRegionsDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("REGIONTYPEID");
            dt.Columns.Add("REGIONSHORTDESCRIPTION");
            TotalRecords = dtRegions.Rows.Count;
            int endRow = 0;
            // End of the page, exclusive, capped at the row count: with 10 rows, offset 4 gives
            // rows 4 to 7 and offset 8 gives rows 8 and 9.
            if (startIndex + PageSize < TotalRecords)
            {
                endRow = startIndex + PageSize;
            }
            else
            {
                endRow = TotalRecords;
            }
            for (int i = startIndex; i < endRow; i++)
            {
                // ImportRow copies the row's values into the columns of dt that share their names,
                // so extra columns in the source are left out.
                dt.ImportRow(dtRegions.Rows[i]);
            }
            return dt;
        }
        /// <summary>
        /// Same page slicing as GetRegionsDataTable, keeping only the facility ID and display name
        /// that the facilities grid binds to.
        /// </summary>
        private DataTable GetFacilitiesDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FACILITYID");
            dt.Columns.Add("DSPNAME");
            TotalRecords = dtFacilities.Rows.Count;
            int endRow = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                endRow = startIndex + PageSize;
            }
            else
            {
                endRow = TotalRecords;
            }
            for (int i = startIndex; i < endRow; i++)
            {
                dt.ImportRow(dtFacilities.Rows[i]);
            }
            return dt;
        }
        /// <summary>
        /// Same page slicing over dtRoles, keeping the ten columns the roles grid and btnGo_Click
        /// read. It also records the default role found on this page.
        /// </summary>
        private DataTable GetRolesDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("DSPNAME");
            dt.Columns.Add("ROLENAME");
            dt.Columns.Add("SHIFTCODESHORTDESC");
            dt.Columns.Add("ROLEID");
            dt.Columns.Add("PROFILEROLESID");
            dt.Columns.Add("REGIONTYPEID");
            dt.Columns.Add("ISDEFAULT");
            dt.Columns.Add("FACILITYID");
            dt.Columns.Add("REGIONCODESHORTDESC");
            dt.Columns.Add("REGIONID");


            TotalRecords = dtRoles.Rows.Count;
            int endRow = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                endRow = startIndex + PageSize;
            }
            else
            {
                endRow = TotalRecords;
            }
            //Show only the page specified
            for (int i = startIndex; i < endRow; i++)
            {
                //Add each row from the select results
                dt.ImportRow(dtRoles.Rows[i]);
                // Any ISDEFAULT value containing "Y" counts, only rows on the current page are
                // examined, and when several qualify the last one wins.
                if (dtRoles.Rows[i]["ISDEFAULT"].ToString().Contains("Y") == true)
                {
                    DefaultRegionTypeID = (dtRoles.Rows[i]["REGIONTYPEID"] != null) ? Convert.ToInt64(dtRoles.Rows[i]["REGIONTYPEID"]) : 0;
                    DefaultRoleName = (dtRoles.Rows[i]["ROLENAME"] != null) ? dtRoles.Rows[i]["ROLENAME"].ToString() : "";
                }
            }
            return dt;
        }

        /// <summary>
        /// Leaves the page through frame navigation history, unlike btnBack_Click, which only steps
        /// between grids inside this page.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Advances the role, region and facility flow by one step. Each press reads the selection
        /// from the visible grid, then picks the next step in this order: open regions, open
        /// facilities, or finish with a session switch. Finishing needs a nonzero RegionID and
        /// FacilityID; if the picked IDs match the current login, it just navigates to the frame
        /// page.
        /// </summary>
        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt = null;
            string code = "";
            lblMsg.Content = "";
            string ErrorMessage = string.Empty;
            try
            {
                // Reading a role needs exactly one selected row on the visible roles grid; when
                // the roles grid is hidden, this block is skipped and the earlier pick stays in
                // the fields.
                if (dgvRoles.SelectedItems.Count == 1 && dgvRoles.Visibility == Visibility.Visible)
                {
                    System.Data.DataRowView row = (System.Data.DataRowView)dgvRoles.SelectedItems[0];
                    // Every ID is overwritten from the role row, so a role that carries its own
                    // region or facility lets the later steps skip those grids.
                    RegionTypeID = (row["REGIONTYPEID"] != null) ? Convert.ToInt64(row["REGIONTYPEID"]) : 0;
                    RoleID = (row["ROLEID"] != null) ? Convert.ToInt64(row["ROLEID"]) : objLoginType.RoleID;
                    RegionID = (row["REGIONID"] != null) ? Convert.ToInt64(row["REGIONID"]) : objLoginType.RegionID;
                    FacilityID = (row["FACILITYID"] != null) ? Convert.ToInt64(row["FACILITYID"]) : objLoginType.FacilityID;
                    ProfileRoleID = (row["PROFILEROLESID"] != null) ? Convert.ToInt32(row["PROFILEROLESID"]) : objLoginType.ProfileRoleID;
                    strRoleName = (row["ROLENAME"] != null) ? row["ROLENAME"].ToString() : "";
                    lblMsg.Content = "Selected Role: " + strRoleName;
                    // Moves from step 1 to step 2; only this increment makes the region check
                    // below possible.
                    NextCount++;
                }
                else if (dgvRoles.Visibility == Visibility.Visible)
                {
                    lblMsg.Content = "Please select role";
                    return;
                }
                // A role with region type 0 has the user choose a region first; opening the
                // regions grid moves NextCount to 3 so a second press falls through to the
                // facilities branch.
                if (RegionTypeID == 0 && dgvRegions.Visibility == Visibility.Hidden && NextCount == 2)
                {
                    startIndex = 0;
                    PageIndex = 1;
                    BindRegionsData();
                    dgvFacilities.Visibility = Visibility.Hidden;
                    dgvRoles.Visibility = Visibility.Hidden;
                    dgvRegions.Visibility = Visibility.Visible;
                    NextCount++;
                }
                else if (FacilityID == 0 && dgvFacilities.Visibility == Visibility.Hidden && NextCount >= 2)
                {
                    // A single selected region overrides the RegionID taken from the role row.
                    // With no selection, the role's RegionID is used as it stands.
                    if (dgvRegions.SelectedItems.Count == 1)
                    {
                        System.Data.DataRowView row = (System.Data.DataRowView)dgvRegions.SelectedItems[0];
                        RegionID = (row["ID"] != null) ? Convert.ToInt64(row["ID"]) : objLoginType.RegionID;
                        strRegionName = (row["REGIONSHORTDESCRIPTION"] != null) ? row["REGIONSHORTDESCRIPTION"].ToString() : "";
                        // For region type 1, the label shows only the role, even though the region
                        // was read.
                        if (RegionTypeID == 1)
                        {
                            lblMsg.Content = "Selected Role: " + strRoleName;
                        }
                        else
                        {
                            lblMsg.Content = "Selected Role: " + strRoleName + " Selected Region: " + strRegionName;
                        }
                    }
                    // The facilities query is filtered by RegionID, so a region must be known
                    // before that grid opens.
                    if (RegionID != 0)
                    {
                        startIndex = 0;
                        PageIndex = 1;
                        BindFacilitiesData();
                        dgvFacilities.Visibility = Visibility.Visible;
                        dgvRoles.Visibility = Visibility.Hidden;
                        dgvRegions.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        lblMsg.Content = "Please select one Region.";
                    }
                }
                else if (RegionID != 0)
                {
                    // A selected facility row overrides FacilityID; with no selection and the
                    // facilities grid hidden, the login's current facility is used.
                    if (dgvFacilities.SelectedItems.Count == 1)
                    {
                        System.Data.DataRowView row = (System.Data.DataRowView)dgvFacilities.SelectedItems[0];
                        FacilityID = (row["FACILITYID"] != null) ? Convert.ToInt64(row["FACILITYID"]) : objLoginType.FacilityID;
                    }
                    else if (FacilityID == 0 && dgvFacilities.Visibility == Visibility.Hidden)
                    {
                        FacilityID = objLoginType.FacilityID;
                    }
                    // Zero means no facility was chosen, and nothing is sent to the server.
                    if (FacilityID != 0)
                    {
                        // Only a change in role, facility or region calls the server; picking the
                        // current combination just navigates.
                        if (RoleID != objLoginType.RoleID || FacilityID != objLoginType.FacilityID || RegionID != objLoginType.RegionID)
                        {
                            // objLoginType is updated before the call. If the server rejects the
                            // switch, the previous IDs are put back in the object, and it is
                            // written back to Application.Current.Properties only on success.
                            var prevRoleID = objLoginType.RoleID;
                            var prevRegionID = objLoginType.RegionID;
                            var prevFacilityID = objLoginType.FacilityID;
                            var prevProfileRoleID = objLoginType.ProfileRoleID;
                            objLoginType.RoleID = RoleID;
                            objLoginType.RegionID = RegionID;
                            objLoginType.FacilityID = FacilityID;
                            objLoginType.ProfileRoleID = ProfileRoleID;
                            try
                            {
                                // The presenter reports its result code through the ref parameter,
                                // and the finally block below reads it even if the call throws.
                                dt = rolePresenter.ChangeActiveSessionRole(RoleID, ref code);
                            }
                            finally
                            {
                                if (code != "N")
                                {
                                    objLoginType.RoleID = prevRoleID;
                                    objLoginType.RegionID = prevRegionID;
                                    objLoginType.FacilityID = prevFacilityID;
                                    objLoginType.ProfileRoleID = prevProfileRoleID;
                                }
                            }

                            // "N" is the success code on this page; the returned row carries the
                            // new session's values, which replace the login fields.
                            if (code == "N")
                            {
                                // These overwrite the IDs set just before the call, so the login
                                // reflects what the server returned rather than what was picked.
                                objLoginType.ProfileID = (dt.Rows[0]["ProfileID"] != null) ? Convert.ToInt32(dt.Rows[0]["ProfileID"]) : -1;
                                objLoginType.ProfileRoleID = (dt.Rows[0]["ProfileRoleID"] != null) ? Convert.ToInt32(dt.Rows[0]["ProfileRoleID"]) : -1;
                                objLoginType.Sessionid = dt.Rows[0]["ID"].ToString();
                                objLoginType.PinNumber = (dt.Rows[0]["PinNumber"] != null) ? Convert.ToInt32(dt.Rows[0]["PinNumber"]) : -1;
                                objLoginType.RoleID = (dt.Rows[0]["RoleID"] != null) ? Convert.ToInt64(dt.Rows[0]["RoleID"]) : -1;
                                objLoginType.FacilityID = (dt.Rows[0]["FacilityID"] != null) ? Convert.ToInt64(dt.Rows[0]["FacilityID"]) : -1;
                                objLoginType.RegionID = (dt.Rows[0]["RegionID"] != null) ? Convert.ToInt64(dt.Rows[0]["RegionID"]) : -1;
                                objLoginType.ShiftID = (dt.Rows[0]["ShiftID"] != null) ? Convert.ToInt64(dt.Rows[0]["ShiftID"]) : -1;
                                objLoginType.FacilityName = dt.Rows[0]["FACILITYDSPNAME"].ToString().Trim();
                                objLoginType.FacilityNumber = dt.Rows[0]["FACILITYNUMBER"].ToString().Trim();
                                // The updated login is published to the application only here,
                                // after a successful switch.
                                Application.Current.Properties["objLoginType"] = objLoginType;
                                this.NavigationService.Navigate(new System.Uri("frmFrame.xaml", System.UriKind.Relative));
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                            {
                                // Failure codes are shown through their ErrorCodes descriptions;
                                // codes not listed here leave the page as it is with no message.
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0071")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0071").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0072")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0072").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0073")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0074")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0074").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0076")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0076").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                            }
                        }
                        else
                        {
                            // The picked combination already matches the login, so the frame page
                            // opens without a server call.
                            this.NavigationService.Navigate(new System.Uri("frmFrame.xaml", System.UriKind.Relative));
                        }
                    }
                    else
                    {
                        lblMsg.Content = "Please select one Facility.";
                    }
                }

           }
            catch (DataLayerCustomException exe)
            {
                if (exe.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException exb)
            {
                MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exa)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                    " MethodName:btnGo_Click Errormessage: " + exa.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Logs out by clearing every application property, including the stored login, closing the
        /// window that hosts this page, and showing the application's main window.
        /// </summary>
        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties.Clear();
            (this.Parent as Window).Close();
            Application.Current.MainWindow.Show();
        }
        /// <summary>
        /// Requests profile roles for the login's ProfileRoleID with a fresh presenter, showing a
        /// popup for listed failure codes. The table is returned either way, so callers receive
        /// failure rows too; it stays null if an exception hits before assignment.
        /// </summary>
        private DataTable GetProfileRoles()
        {
            DataTable dt = null;
            string code = "";
            int usercount = -1;
            string ErrorMessage = string.Empty;
            try
            {
                rolePresenter = new RolePresenter(this);
                // Unlike BindRolesData, this passes page 0, descending order, and ProfileRoleID
                // rather than ProfileID.
                dt = rolePresenter.GetProfileRoles(ref code, 0, MaxPageSize, "ID", "DESC", ref usercount, "Y", objLoginType.ProfileRoleID);
                if (code != "N")
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                }
            }
            catch (DataLayerCustomException exe)
            {
                if (exe.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException exb)
            {
                MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exa)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                    " MethodName:GetProfileRoles Errormessage: " + exa.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
            return dt;
        }

        private void dgvRoles_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        /// <summary>
        /// Fetches the roles for the login's ProfileID, binds the current page to the roles grid,
        /// and updates the Next and Previous buttons. A failure code is matched against the first
        /// row's CODE column.
        /// </summary>
        private void BindRolesData()
        {
            if (objLoginType != null)
            {
                string ErrorMessage = string.Empty;
                try
                {
                    string code = string.Empty;
                    int usercount = 0;
                    // The query asks for up to MaxPageSize rows in ascending ID order; paging is
                    // then done locally on dtRoles.
                    dtRoles = rolePresenter.GetProfileRoles(ref code, 1, MaxPageSize, "ID", "ASC", ref usercount, "Y", objLoginType.ProfileID);
                    if (dtRoles != null && code == "N")
                    {
                        dgvRoles.ItemsSource = GetRolesDataTable().DefaultView;
                        // Runs after GetRolesDataTable so that SetPagination sees the TotalRecords
                        // it has just set.
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                    }
                    else if (dtRoles.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtRoles.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtRoles.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException exe)
                {
                    if (exe.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException exb)
                {
                    MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exa)
                {
                    ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                        " MethodName:BindLnsData Errormessage: " + exa.Message;
                    MsgBox(ErrorMessage, "MobileSupervisor", false, false);
                }
            }

        }
        /// <summary>
        /// Fetches the regions for the chosen RegionTypeID, binds the current page to the regions
        /// grid and updates the paging buttons. Nothing happens while RoleID is 0.
        /// </summary>
        private void BindRegionsData()
        {
            if (RoleID != 0)
            {
                string ErrorMessage = string.Empty;
                try
                {
                    string code = string.Empty;
                    int usercount = 0;
                    // The "*" argument and RegionTypeID are passed straight to the presenter; the
                    // failure handling matches BindRolesData but also lists FMA9997.
                    dtRegions = rolePresenter.GetRegions(ref code, 1, MaxPageSize, "ID", "ASC", ref usercount, "*", RegionTypeID);
                    if (dtRegions != null && code == "N")
                    {
                        dgvRegions.ItemsSource = GetRegionsDataTable().DefaultView;
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                    }
                    else if (dtRegions.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtRegions.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtRegions.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtRegions.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException exe)
                {
                    if (exe.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException exb)
                {
                    MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exa)
                {
                    ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                        " MethodName:BindLnsData Errormessage: " + exa.Message;
                    MsgBox(ErrorMessage, "MobileSupervisor", false, false);
                }
            }

        }
        /// <summary>
        /// Fetches the facilities for the chosen region and region type, binds the current page and
        /// updates the paging buttons. Nothing happens while RegionID is 0.
        /// </summary>
        private void BindFacilitiesData()
        {
            if (RegionID != 0)
            {
                string ErrorMessage = string.Empty;
                try
                {
                    string code = string.Empty;
                    int usercount = 0;

                    // Filtered by both RegionID and RegionTypeID, so both must be set by
                    // btnGo_Click before this grid opens.
                    dtFacilities = rolePresenter.getFacilityRegions(ref code, 1, MaxPageSize, "ID", "ASC", ref usercount,
                        "*", RegionID, RegionTypeID);
                    if (dtFacilities != null && code == "N")
                    {
                        dgvFacilities.ItemsSource = GetFacilitiesDataTable().DefaultView;
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                    }
                    else if (dtFacilities.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtFacilities.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtFacilities.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException exe)
                {
                    if (exe.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(exe.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException exb)
                {
                    MsgBox(exb.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exa)
                {
                    ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                        " MethodName:BindLnsData Errormessage: " + exa.Message;
                    MsgBox(ErrorMessage, "MobileSupervisor", false, false);
                }
            }

        }

        /// <summary>
        /// Steps back one grid inside the page, acting only while the regions or facilities grid is
        /// visible.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (dgvFacilities.Visibility == Visibility.Visible || dgvRegions.Visibility == Visibility.Visible)
            {
                // On the regions grid the count is 3, so it drops by two to land on 1 (roles). On
                // the facilities grid it drops by one: from 3 to 2 (regions), or from 2 to 1
                // (roles) when the regions step was skipped.
                if (NextCount == 3 && dgvRegions.Visibility == Visibility.Visible)
                {
                    NextCount--;
                }
                NextCount--; // decr one step
                // Back on the regions grid; the region picked earlier stays in RegionID until a
                // new selection replaces it.
                if (NextCount == 2)
                {
                    dgvFacilities.Visibility = Visibility.Hidden;
                    dgvRoles.Visibility = Visibility.Hidden;
                    dgvRegions.Visibility = Visibility.Visible;
                }
                // Back on the roles grid, the label is rebuilt to drop region text. If a double
                // space appears after its second character, the text is cut there; otherwise it
                // shows the chosen role or the prompt. strRegionName is then cleared.
                if (NextCount == 1)
                {
                    dgvFacilities.Visibility = Visibility.Hidden;
                    dgvRoles.Visibility = Visibility.Visible;
                    dgvRegions.Visibility = Visibility.Hidden;
                    if (lblMsg.Content.ToString().IndexOf("  ") > 1)
                    {
                        lblMsg.Content = lblMsg.Content.ToString().Substring(0, lblMsg.Content.ToString().IndexOf("  "));
                    }
                    else if (strRoleName !="")
                    {
                        lblMsg.Content = "Selected Role: " + strRoleName;
                    }
                    else
                    {
                        lblMsg.Content = "Please select role";
                    }
                    strRegionName = "";
                }
                // The paging state belongs to the grid just left, so the grid shown again is
                // rebound from its first page.
                startIndex = 0;
                PageIndex = 1;
                UpdateStatusAndBind();

            }
        }
    }
}
