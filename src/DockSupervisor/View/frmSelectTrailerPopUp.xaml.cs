/*
 * Lets the user pick a trailer for a load or unload action and writes the chosen unit back into
 * the profile-definition page that opened it. Trailers are fetched eight at a time through the
 * survey presenter, filtered by category, activity and typed trailer text. GetTrailerDataTable
 * then reshapes each page, adding colour-marker columns from the error flags. Filter changes and
 * the previous and next buttons update the paging state and call BindData again. The codeTriggered
 * flag keeps the list and text-box handlers from reloading while the constructor sets those
 * controls.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CommonShared = MobileSupervisor.View.CommonShared;
using static MobileSupervisor.View.CommonShared.CommonMethods;

namespace DockSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmSelectTrailer.xaml
    /// </summary>
    public partial class frmSelectTrailer : Page, ISurveyview
    {
        /// <summary>
        /// Built with this page as its view; BindData calls its getTrailersByAction for every page
        /// fetch.
        /// </summary>
        private readonly SurveyPresenter surveyPresenter;
        /// <summary>
        /// Total number of matching trailers across all pages, filled by the presenter through a
        /// ref argument and copied into TotalRecords when the page table is built.
        /// </summary>
        int recCount;
        /// <summary>
        /// Chooses which field of the profile page receives the picked unit: "ph1" means textBox4,
        /// anything else means txtTrailer.
        /// </summary>
        private string _placeHolder;
        /// <summary>
        /// Compared with "load" in the constructor and "unload" in BindData to choose the activity
        /// list and the next-step code.
        /// </summary>
        private string _action;
        #region properties
        /// <summary>
        /// The current page of trailers returned by the presenter; GetTrailerDataTable adds columns
        /// to it and edits its rows in place.
        /// </summary>
        private DataTable dtTrailers { get; set; }
        private DataTable _DtCategories { get; set; }

        //Filters
        public string strCategory { get; set; }

        /// <summary>
        /// Activity filter sent to the presenter, where "*" stands for every activity.
        /// </summary>
        private string strActivity { get; set; }
        private string strTrailer { get; set; }

        /// <summary>
        /// While true, the selection and text handlers do nothing, so setting controls from code
        /// does not start extra reloads.
        /// </summary>
        public bool codeTriggered { get; set; }

        /// <summary>
        /// The page that opened this one; TrailerButtonClick writes the chosen unit into its
        /// controls before going back.
        /// </summary>
        private frmProfileDefinition _frmProfileDefinition;
        #endregion
        public LoginType objLoginType
        {
            // Created on first read if nothing has been assigned.
            get { return _logintype ?? (_logintype = new LoginType()); }
            set { _logintype = value; }
        }
       
       private LoginType _logintype = null;
       
       

        public frmSelectTrailer(frmProfileDefinition ObjProfileDef, string placeholder, DataTable dtCategories, string Action, string trailer)
        {
            try
            {
                InitializeComponent();
                _frmProfileDefinition = ObjProfileDef;
                _placeHolder = placeholder;
                _action = Action;
                this.surveyPresenter = new SurveyPresenter(this);
                // Takes the login information stored in the application properties; its FacilityID
                // is sent with every fetch.
                objLoginType = (LoginType)Application.Current.Properties["objLoginType"];

               
               
                footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
                hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;

                // dtCategories must not be null, since its DefaultView is read straight away.
                lstCategory.ItemsSource = dtCategories.DefaultView;
                PageIndex = 1;
                TotalRecords = 0;
                startIndex = 0;
                // Both indexes stay 0 if no row reads "ALL"; if several do, the loops keep the
                // last match.
                int _defaultLoadUnloadIndex = 0;
                int _defaultUnloadingIndex = 0;
                //find the index of "ALL"
                for (int i = 0; i < CommonShared.Container.DtUnitStatusDropForLoad.Rows.Count; i++)
                {
                    if (CommonShared.Container.DtUnitStatusDropForLoad.Rows[i][0].ToString().Trim() == "ALL")
                    {
                        _defaultLoadUnloadIndex = i;
                    }
                }

                for (int i = 0; i < CommonShared.Container.DtUnitStatusDropForUnload.Rows.Count; i++)
                {
                    if (CommonShared.Container.DtUnitStatusDropForUnload.Rows[i][0].ToString().Trim() == "ALL")
                    {
                        _defaultUnloadingIndex = i;
                    }
                }

                // Raised before the text box and lists are set below, so their change events do
                // not each call BindData.
                codeTriggered = true;

                strTrailer = trailer;
                txtTrailer.Text = trailer;

                // Any action other than "load" takes the unload branch, including values other
                // than "unload".
                if (_action == "load")
                {
                    lstActivity.ItemsSource = CommonShared.Container.DtUnitStatusDropForLoad.DefaultView;
                    lstActivity.SelectedValue = "ALL";
                    lstActivity.SelectedIndex = _defaultLoadUnloadIndex;
                    strActivity = "ALL";
                }
                else //unload
                {
                    lstActivity.ItemsSource = CommonShared.Container.DtUnitStatusDropForUnload.DefaultView;
                    lstActivity.SelectedValue = "ALL";
                    lstActivity.SelectedIndex = _defaultUnloadingIndex;
                    // BindData turns "ALL" into "*" anyway, so both branches end up sending the
                    // wildcard.
                    strActivity = "*";
                }

                // With nothing selected, the first category is shown as selected but the filter
                // sent is the wildcard "*".
                if (lstCategory.SelectedValue != null)
                { strCategory = lstCategory.SelectedValue.ToString(); }

                else
                {
                    lstCategory.SelectedIndex = 0;
                    strCategory = "*";
                }
                // Runs once with the guard still raised; codeTriggered is lowered only after it,
                // and not at all if an exception skips this line.
                BindData();

                codeTriggered = false;

            }
            catch (DataLayerCustomException ex)
            {
                // A data-layer error whose message contains "communication error" is replaced by
                // the network error description; any other message is shown as it is.
                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(ex.Errormessage, "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                string _error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:frmSelectTrailer Errormessage: " + ex.Message.ToString();
                MsgBox(_error, "MobileSupervisor");

            }
        }

        /// <summary>
        /// The header button returns to the previous page if there is one, without picking a
        /// trailer.
        /// </summary>
        void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }

        }

        void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            // The footer button leaves this page and goes to Role.xaml.
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

        /// <summary>
        /// PageIndex counts pages from 1, while startIndex is the 0-based offset of the first row
        /// on the current page.
        /// </summary>
        private int PageSize = 8;
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        
        /// <summary>
        /// Must run only once for each table returned by the presenter, because it adds the marker
        /// columns to dtTrailers and adding a column name twice throws.
        /// </summary>
        private DataTable GetTrailerDataTable()
        {
            // Columns added by name alone are string columns; ImportRow fills them by matching
            // names, and columns of dtTrailers with no match here are dropped.
            DataTable dtable = new DataTable();
            dtable.Columns.Add("MANIFESTID");
            dtable.Columns.Add("UNIT");
            dtable.Columns.Add("LOCALUNITSTATUS");
            dtable.Columns.Add("CURRENTFACILITYDSPNAME");
            dtable.Columns.Add("LOCATIONDISPLAY");
            dtable.Columns.Add("TOTALBILLSLOADED");  //pieces
            dtable.Columns.Add("TRAILERID");
            dtable.Columns.Add("TOTALWEIGHTLOADED");
            dtable.Columns.Add("MANIFESTNUMBER");
            dtable.Columns.Add("LOCALMANIFESTSTATUSCODE"); //local manifest
            dtable.Columns.Add("MANIFESTCLASS");
            dtable.Columns.Add("statusErrorFlag");
            dtable.Columns.Add("facilityErrorFlag");
            dtable.Columns.Add("duplicateTrailerFlag");
            dtable.Columns.Add("OWNERFACILITYDSPNAME");

            dtTrailers.Columns.Add("LOCALUNITSTATUSRED");
            dtTrailers.Columns.Add("LOCALMANIFESTSTATUSCODERED");
            dtTrailers.Columns.Add("CURRENTFACILITYDSPNAMERED");
            dtTrailers.Columns.Add("OWNERFACILITYDSPNAMERED");
            dtable.Columns.Add("LOCALUNITSTATUSRED"); 
            dtable.Columns.Add("LOCALMANIFESTSTATUSCODERED"); 
            dtable.Columns.Add("CURRENTFACILITYDSPNAMERED");
            dtable.Columns.Add("OWNERFACILITYDSPNAMERED");
            dtable.Columns.Add("UNITYELLOW"); 
            dtTrailers.Columns.Add("UNITYELLOW");

            TotalRecords = recCount;

            int numberrecords;

            // Rows on this page: a full page while more rows follow, otherwise what is left. With
            // 19 rows and a page size of 8, page 1 (startIndex 0) gives 8 rows and page 3
            // (startIndex 16) gives 19 - 16 = 3 rows.
            if ((startIndex + PageSize) < TotalRecords)
            {
                numberrecords = PageSize;
            }
            else
            {
                numberrecords = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            // Reads rows by position, so dtTrailers must hold at least numberrecords rows;
            // otherwise the error is reported by BindData's general handler.
            for (int i = 0; i < numberrecords; i++)
            {
                dtTrailers.Rows[i]["LOCALUNITSTATUS"] = dtTrailers.Rows[i]["LOCALUNITSTATUS"].ToString().Trim();
                if (dtTrailers.Rows[i]["LOCATIONDISPLAY"] != null)
                {
                    string loc = dtTrailers.Rows[i]["LOCATIONDISPLAY"].ToString().Trim();
                    string loc1 = "";
                    // Location text is trimmed and cut to its first three characters; shorter
                    // values are kept whole.
                    if (loc.Length > 3)
                    {
                        loc1 = loc.Substring(0, 3);
                    }
                    else
                    {
                        loc1 = loc;
                    }
                    dtTrailers.Rows[i]["LOCATIONDISPLAY"] = loc1;
                }               
                // Flags equal to "Y" set marker values in the extra columns: "RED" for status and
                // facility errors, "YELLOW" for a duplicate trailer.
                if (dtTrailers.Rows[i]["statusErrorFlag"].ToString().Trim() == "Y")
                {
                    dtTrailers.Rows[i]["LOCALUNITSTATUSRED"] = "RED";
                    dtTrailers.Rows[i]["LOCALMANIFESTSTATUSCODERED"] = "RED"; 
                }
                if (dtTrailers.Rows[i]["facilityErrorFlag"].ToString().Trim() == "Y")
                {
                    dtTrailers.Rows[i]["CURRENTFACILITYDSPNAMERED"] = "RED";
                    dtTrailers.Rows[i]["OWNERFACILITYDSPNAMERED"] = "RED";

                }
                if (dtTrailers.Rows[i]["duplicateTrailerFlag"].ToString().Trim() == "Y")
                {
                    dtTrailers.Rows[i]["UNITYELLOW"] = "YELLOW";

                }
                dtable.ImportRow(dtTrailers.Rows[i]);
            }

            return dtable;
        }

        /// <summary>
        /// Fetches the page that startIndex points at with the current filters, then rebuilds the
        /// grid and the pager; any error is shown in a popup and the grid keeps its previous rows.
        /// </summary>
        public void BindData()
        {
            try
            {
                recCount = 0;
                string _errMsg = string.Empty;
                string _sortColumn = "UNIT";
                string _sortOrder = "ASC";
                // The next-step code is "STRIP" for unload and "LOAD" for every other action.
                string _nextStep = "";
                if (_action == "unload")
                {
                    _nextStep = "STRIP";
                }
                else
                {
                    _nextStep = "LOAD";
                }

                // Replace works on substrings, so any "ALL" inside the value becomes "*", not only
                // a value that equals "ALL".
                strActivity = strActivity.Replace("ALL", "*");
                // Reads the text box itself rather than strTrailer; empty or blank text becomes
                // the wildcard "*".
                string s =  txtTrailer.Text.Trim() == "" ? "*" : txtTrailer.Text.Trim();
                 // The start row is sent 1-based (startIndex + 1), sorted by UNIT ascending, and
                 // Convert.ToInt16 throws if the facility id does not fit in a short.
                 dtTrailers = surveyPresenter.getTrailersByAction(
                    ref _errMsg,
                    startIndex + 1,
                    PageSize,
                    _sortColumn,
                    _sortOrder,
                    ref recCount,
                    Convert.ToInt16( objLoginType.FacilityID),
                    _nextStep,
                    strActivity,
                    s,
                    strCategory,
                    " "
                  );

                // GetTrailerDataTable is what copies recCount into TotalRecords, so it has to run
                // before the pager is set.
                dgLocation.ItemsSource = GetTrailerDataTable().DefaultView;



                //Set pagination
                CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
            }

            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(ex.Errormessage, "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                string _error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindData Errormessage: " + ex.Message.ToString();
                MsgBox(_error, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Shows a modal alert and returns its dialog result. The cancel button reads "NO" and is
        /// hidden unless DisplayCancelButton is true; OkButton renames OK to "YES".
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            frmAlertPopUp frmalertPopup1 = new frmAlertPopUp(DialogMsg, title);
            if (OkButton)
            {
                frmalertPopup1.BtnOKText = "YES";
            }
            frmalertPopup1.BtnCancelText = "NO";

            if (DisplayCancelButton == false)
            {
                frmalertPopup1.DisplayCancel = Visibility.Hidden;
            }
            return frmalertPopup1.ShowDialog().Value;
        }


        #region event
        private void Tlr_btn_TouchUp(object sender, TouchEventArgs e)
        {
            TrailerButtonClick(sender);
        }

        private void Tlr_btn_Click(object sender, RoutedEventArgs e)
        {
            TrailerButtonClick(sender);
        }
        /// <summary>
        /// Finds the row that holds the tapped button, then reads the values of that row itself, so
        /// a sorted grid still gives the tapped trailer.
        /// </summary>
        private void TrailerButtonClick(object sender)
        {
            DataGridRow buttonRow = ((Button)sender).GetVisualParent<DataGridRow>();
            if (buttonRow != null)
            {
                DataRow row = ((DataRowView)buttonRow.DataContext).Row;
                string statusErrorFlag = row["statusErrorFlag"].ToString().Trim();
                string facilityErrorFlag = row["facilityErrorFlag"].ToString().Trim();
                string duplicateTrailerFlag = row["duplicateTrailerFlag"].ToString().Trim();
                string LOCALUNITSTATUS = row["LOCALUNITSTATUS"].ToString().Trim();
                string LOCALMANIFESTSTATUSCODE = row["LOCALMANIFESTSTATUSCODE"].ToString().Trim();
                string CURRENTFACILITYDSPNAME = row["CURRENTFACILITYDSPNAME"].ToString().Trim();
                string OWNERFACILITYDSPNAME = row["OWNERFACILITYDSPNAME"].ToString().Trim();
                string MANIFESTNUMBER = row["MANIFESTNUMBER"].ToString().Trim();
                string MANIFESTID = row["MANIFESTID"].ToString().Trim();
                string UNIT = row["UNIT"].ToString().Trim();
                string TRAILERID = row["TRAILERID"].ToString().Trim();
                // Flags are checked in a fixed order (duplicate, then facility, then status), so
                // only the first match opens the force popup with its mode word, and the page
                // stays open.
                if (duplicateTrailerFlag == "Y")
                {
                    var window = new frmForceFacilityPopUp(this, UNIT, OWNERFACILITYDSPNAME, "manifest", MANIFESTNUMBER, LOCALMANIFESTSTATUSCODE, MANIFESTID);
                    window.Show();
                    return;
                }
                if (facilityErrorFlag == "Y")
                {
                    var window = new frmForceFacilityPopUp(this, UNIT, OWNERFACILITYDSPNAME, "facility", MANIFESTNUMBER, LOCALMANIFESTSTATUSCODE, MANIFESTID);
                    window.Show();
                    return;
                }
                if (statusErrorFlag == "Y")
                {
                    var window = new frmForceFacilityPopUp(this, UNIT, OWNERFACILITYDSPNAME, "status", MANIFESTNUMBER, LOCALMANIFESTSTATUSCODE, MANIFESTID);
                    window.Show();
                    return;
                }

                // No flag set: the unit goes into the profile page field chosen by the
                // placeholder, and in the "ph1" case btnApply2 is shown only when Load is checked.
                if (_placeHolder == "ph1")
                {
                    _frmProfileDefinition.textBox4.Text = UNIT;

                    if (_frmProfileDefinition.rbtnLoad.IsChecked == true)
                    {

                        _frmProfileDefinition.btnApply2.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    _frmProfileDefinition.txtTrailer.Text = UNIT;
                }


                // navigate to frmprofile defintion screen;
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        #region previous next
        /// <summary>
        /// Touch and click both go through the same handler, so either input steps the page the
        /// same way.
        /// </summary>
        private void btnPreviousManifest_TouchUp(object sender, TouchEventArgs e)
        {
            ButtonPreviousManifest(sender);
        }


        private void ButtonPreviousManifest(object sender)
        {
            try
            {
                PageIndex -= 1;
                // Steps back one page but never below offset 0. Example: startIndex 16 becomes 8,
                // and startIndex 8 becomes 0 because 8 is not greater than 8.
                if (startIndex > PageSize)
                {
                    startIndex = startIndex - PageSize;
                }
                else
                {
                    startIndex = 0;

                }
                BindData();

            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                string _error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message.ToString();
                MsgBox(_error, "MobileSupervisor");

            }
        }
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            ButtonPreviousManifest(sender);
        }

        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            ButtonNextManifest(sender);
        }

        private void btnNextManifest_TouchUp(object sender, TouchEventArgs e)
        {
            ButtonNextManifest(sender);
        }

        private void ButtonNextManifest(object sender)
        {
            try
            {
                PageIndex += 1;
                // Moves forward one page while rows remain past it; otherwise it jumps to the last
                // full-page boundary, e.g. 19 rows gives (19 / 8) * 8 = 16.
                if ((startIndex + PageSize) < TotalRecords)
                {
                    startIndex = startIndex + PageSize;
                }

                else
                {
                    startIndex = (TotalRecords / PageSize) * PageSize;

                }

                BindData();

            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                string _error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message.ToString();
                MsgBox(_error, "MobileSupervisor");
            }

        }
        #endregion
        #region listbox Selection
        //category
        private void lstCategory_TouchUp(object sender, TouchEventArgs e)
        {
            lstCategorySelectionChanged(sender);
        }

        private void lstCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstCategorySelectionChanged(sender);
        }

        private void lstCategorySelectionChanged(object sender)
        {
            // Runs only for user changes; each one sends the selected value as the category filter
            // and restarts from page 1.
            if (!codeTriggered)
            {
                strCategory = lstCategory.SelectedValue.ToString();
                ResetpageIndex();
                BindData();
            }
        }

        private void txtTrailer_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every user edit reloads from page 1, so typing fetches once per change.
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(txtTrailer.Text))
                {
                    strTrailer = txtTrailer.Text;
                }
                else if (string.IsNullOrEmpty(txtTrailer.Text))
                {
                    strTrailer = "*";
                }
                ResetpageIndex();
                BindData();

            }

        }


        private void lstActivity_TouchUp(object sender, TouchEventArgs e)
        {
            lstActivitySelectionChanged(sender);
        }

        private void lstActivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstActivitySelectionChanged(sender);
        }

        private void lstActivitySelectionChanged(object sender)
        {
            if (!codeTriggered)
            {
                // The selected value goes out as the activity filter; BindData maps "ALL" to "*".
                strActivity = lstActivity.SelectedValue.ToString();
                ResetpageIndex();
                BindData();
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Puts paging back on page 1; TotalRecords stays 0 until the next GetTrailerDataTable call
        /// sets it from recCount.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }
    }

}
