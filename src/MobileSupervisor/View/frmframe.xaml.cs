/*
 * Runs a touch-screen page where a supervisor picks a role action from a list paged nine at a
 * time. For most actions the supervisor then picks a door or bay location from a grid paged nine
 * rows at a time; for the search action the supervisor types a location number and picks from its
 * activities, paged five at a time. The chosen row's data is copied into objholdActive, which goes
 * to the constructor of the page that carries out the action. Each list comes from a presenter
 * call that returns a DataTable: a Get method turns error rows into pop-ups or label text, and a
 * Bind method maps good rows into a cached list. The grid and search paging handlers slice those
 * cached lists without another service call, while role-list paging fetches again through
 * BindList. The action code in Actioncode and the shared page index decide what each handler
 * shows, and touch handlers tell a tap from a scroll and select the touched row themselves.
 */
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.Controls;
using MobileSupervisor.View.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace MobileSupervisor.View
{
    /// <summary>
    /// The below class is designed to set and get values from the Facility Location and View Activities tabs from the Role Screen.
    /// The Facility Type(Door, Bay) and the Activity Name is passed to the below class along with Login Info.
    /// The selection in the facility type and activity is used to database fetch the associated values in the Database.
    /// Every Activity is designed to redirect to a new Screen and the below class manages those Activities.
    /// The screen for each activity should be loaded only once
    /// </summary>
    public partial class frmFrame : Page, ILocationview, IRoleview
    {
        /// <summary>
        /// Touch tracking for the facility grid: the last touch point and the lowest and highest Y
        /// seen during one gesture. Zero stands for "not started", and DataGrid1_TouchUp puts both
        /// ends back to zero after every lift.
        /// </summary>
        private TouchPoint _movePointgrid;
        private double _minimumgrid;
        private double _maximumgrid;
        /// <summary>
        /// Same tracking for the role action list AppListItem, read and reset by
        /// AppListItem_TouchUp.
        /// </summary>
        private TouchPoint _movePoint;
        private double _minimum;
        private double _maximum;
        /// <summary>
        /// Same tracking for the activity search grid, read and reset by ActivitesSearch1_TouchUp.
        /// </summary>
        private TouchPoint _movePointgridAct;
        private double _minimumgridAct;
        private double _maximumgridAct;
        private readonly Alertpanel alrtPnlMain;

        /// <summary>
        /// Uses public variables for Loginpresenter
        /// </summary>
        public LoginType objLoginType
        {
            // Creates an empty LoginType on first read. The Bind methods assign the object stored
            // under "objLoginType" in the application properties. If that entry is missing, the
            // cast gives null, and the next read here replaces it with a new empty LoginType.
            get
            {
                return _logintype ?? (_logintype = new LoginType());
            }
            set
            {
                _logintype = value;
            }
        }

        /// <summary>
        /// Holds the location and trailer data for the row the user picked, and is created on first
        /// read. Each row handler overwrites its fields and passes this same object to the target
        /// page. DoororBay is set separately: by the action switch, by the Door and Bay tab
        /// handlers, and by the search row handler.
        /// </summary>
        public HoldActive objholdActive
        {
            get
            {
                return _holdActive ?? (_holdActive = new HoldActive());
            }
            set
            {
                _holdActive = value;
            }
        }

        /// <summary>
        /// Raw tables from the last role-action, facility-location and activity fetches. Each Bind
        /// call overwrites its table with whatever the matching Get method returned, which is null
        /// on that method's handled error paths.
        /// </summary>
        public DataTable dtRoleActions { get; set; }
        public DataTable dtFacilityLocations { get; set; }
        public DataTable dtActivities { get; set; }

        /// <summary>
        /// The number searched last in the activity panel, with ".0" added for a door or ".1" for a
        /// bay (for example "12.0"), plus the matching "D" or "B". The search row handler reads
        /// both, so they describe the last search and not the picked row.
        /// </summary>
        private string ActivitySearchLocationNumber { get; set; }
        private string ActivitySearchDoororBay { get; set; }

        /// <summary>
        /// Role Presenter initialization.
        /// This is used to retrieve Role, Role Actions list 
        /// </summary>
        private RolePresenter rolePresenter;

        /// <summary>
        /// Login Presenter initialization.
        /// This is used to retrieve Facility list 
        /// </summary>
        private LocationPresenter locationPresenter;

        private LoginType _logintype;

        private HoldActive _holdActive;

        /// <summary>
        /// The below variables are used to manage the next and previous pages
        /// </summary>
        private int currentPageIndex;

        /// <summary>
        /// Zero-based page of the role action list, nine actions per page. The facility grid and
        /// the activity search panel share currentPageIndex instead. Every handler that loads new
        /// data for them resets that index to 0 before binding, so switching views never starts
        /// midway through a list.
        /// </summary>
        private int currentRoleActionsPageIndex;

        /// <summary>
        /// One cached page per target activity. Every row handler sets all of them to null before
        /// choosing a branch, so each pick builds a new page instance. The null checks in the
        /// branches therefore depend only on NavigationService.
        /// </summary>
        private frmCloseUnloadtrailer pagefrmCloseUnloadtrailer;

        private frmHoldActiveLoc pagefrmHoldActiveLoc;

        private frmTrailerCubing pagefrmTrailerCubing;

        private frmOpenLoadtrailer pagefrmOpenLoadtrailer;

        private frmOpenUnloadtrailer pagefrmOpenUnloadtrailer;

        private frmSoftCloseLoadTrailer pagefrmSoftCloseLoadTrailer;

        private frmHardCloseLoadTrailer pagefrmHardCloseLoadTrailer;

        private frmSoftCloseLoadReverse pagefrmSoftCloseLoadReverse;

        /// <summary>
        /// Using a bool value to avoid multiple onclick trigeers
        /// </summary>
        private bool selection;

        /// <summary>
        /// The below 2 list are powered with properties from View controls [Facilitylocationitems, Activitylistitems]
        /// This is used to populate Data in the Faciltiy Location grid and the Activites list and
        /// I used them to avoid multiple hits to the Database server
        /// </summary>
        private List<FacilityLocation> FacilityLocationList = new List<FacilityLocation>();
        /// <summary>
        /// Activities from the last successful search, sliced five per page by the search paging
        /// handlers. BindActivities replaces it when the service returns data and clears it
        /// otherwise. FacilityLocationList follows the same rules with nine rows per page.
        /// </summary>
        private List<Activities> ActivitiesList = new List<Activities>();

        /// <summary>
        /// The below property is set to get the Reference object based on Facility Type (Door, Bay) and the Role Activity selection
        /// </summary>
        public RoleActionList CrossDockType { get; set; }

        /// <summary>
        /// The below property is used to prevent Multiple services hit to the DB server
        /// This stores the Activity Search value and used in the correct context of the selection in the Activites List.
        /// </summary>
        public string Actioncode { get; set; }

        /// <summary>
        /// The below variable is used to power the Role Activities List
        /// </summary>
        private List<RoleActionList> roleActionList = new List<RoleActionList>();
        /// <summary>
        /// Loads the first page of role actions through BindList, which calls the role service
        /// while the page is still being built. It then wires the custom controls' row, paging,
        /// keypad and door/bay events to the handlers below. Both Previous buttons start disabled
        /// because every list starts at page 0, and the search panel stays collapsed until the
        /// search action is chosen.
        /// </summary>
        public frmFrame()
        {
            InitializeComponent();
            NavigationService.GetNavigationService(this);
            // NetworkChange raises this event on a worker thread, which is why AvailabilityChanged
            // marshals its image change through the Dispatcher. The status light is set here only
            // when availability changes.
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(AvailabilityChanged);
            // currentRoleActionsPageIndex is still 0 here, so this binds actions 0 through 8.
            AppListItem.RoleActionListDataSource = BindList().Skip(currentRoleActionsPageIndex * 9).Take(9).ToList();
            // Next is disabled on the first page only when the role has nine actions or fewer
            // (BindList keeps the whole list in roleActionList).
            if (roleActionList.Count <= 9)
            {
                brdNextRoleActions.IsEnabled = false;
            }
            // Facility grid rows are wired to both a mouse-up handler and a selection handler;
            // both route by Actioncode to the same set of target pages.
            DataGrid1.GridRowMouseup += DataGrid1_GridRowMouseup;
            DataGrid1.PreviousMouseup += DataGrid1_PreviousMouseup;
            DataGrid1.NextMouseup += DataGrid1_NextMouseup;
            ActivitesSearch1.GridRowMouseup += ActivitesSearch1_GridRowMouseup;
            ActivitesSearch1.PreviousMouseup += ActivitesSearch1_PreviousMouseup;
            ActivitesSearch1.NextMouseup += ActivitesSearch1_NextMouseup;
            ActivitesSearch1.KeyPadMouseup += ActivitySearch_KeyPadMouseup;
            ActivitesSearch1.DoorbuttonMouseup += ActivitySearch_DoorbuttonMouseup;
            ActivitesSearch1.BaybuttonMouseup += ActivitySearch_BaybuttonMouseup;
            AppListItem.SelectedIitemChanged += demoListItem_SelectedIitemChanged;
            footerMain.ButtonMouseup += footerMain_ButtonMouseup;

            DataGrid1.GridRowSelected += DataGrid1_GridRowSelected;

            DataGrid1.brdPrevious.IsEnabled = false;
            ActivitesSearch1.brdPrevious.IsEnabled = false;
            ActivitesSearch1.Visibility = Visibility.Collapsed;

            brdPreviousRoleActions.IsEnabled = false;
            alrtPnlMain = new Alertpanel();
        }

        /// <summary>
        /// Swaps the network status image on the UI thread with Dispatcher.Invoke, which waits
        /// until the swap has run. Available shows the green image and unavailable shows the red
        /// one; relative URIs resolve against the application's resources.
        /// </summary>
        private void AvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                this.Dispatcher.Invoke(() =>
                {
                    NetworkImage.Source = new BitmapImage(new Uri("/Images/green_light.png", UriKind.Relative));
                });
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    NetworkImage.Source = new BitmapImage(new Uri("/Images/red_light.png", UriKind.Relative));
                });
            }
        }

        /// <summary>
        /// Moves the role action list one page forward. It first hides the location grid and the
        /// search panel and clears the header and error text, because the action they belonged to
        /// may no longer be listed. BindList fetches the whole role list from the service again for
        /// every page turn.
        /// </summary>
        private void btnNextRoleActions_Mouseup(object sender, MouseButtonEventArgs e)
        {
            DataGrid1.Visibility = System.Windows.Visibility.Collapsed;
            ActivitesSearch1.Visibility = System.Windows.Visibility.Collapsed;
            FrameHeader.Content = string.Empty;
            lblErrorMsg.Content = string.Empty;
            currentRoleActionsPageIndex++;
            brdPreviousRoleActions.IsEnabled = true;
            var entirelist = BindList();
            var items = entirelist.Skip(currentRoleActionsPageIndex * 9).Take(9).ToList();
            // An empty slice leaves the page already on screen in place; the index has been
            // advanced by then.
            if (items.Count == 0)
            { return; }
            AppListItem.RoleActionListDataSource = items;
            // Next is disabled when the index equals the action count divided by nine in integer
            // arithmetic, before Ceiling runs. With 20 actions, 20 / 9 is 2, so reaching page
            // index 2 (actions 18 and 19) disables it.
            if (currentRoleActionsPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(entirelist.Count / 9))))
            {
                brdNextRoleActions.IsEnabled = false;
                brdPreviousRoleActions.IsEnabled = true;
            }
        }

        /// <summary>
        /// Moves the role list back one page and clears the same views as the Next handler.
        /// Returning to page 0 disables Previous and re-enables Next; on any other page the buttons
        /// stay as they are.
        /// </summary>
        private void btnPreviousRoleActions_Mouseup(object sender, MouseButtonEventArgs e)
        {
            DataGrid1.Visibility = System.Windows.Visibility.Collapsed;
            ActivitesSearch1.Visibility = System.Windows.Visibility.Collapsed;
            FrameHeader.Content = string.Empty;
            lblErrorMsg.Content = string.Empty;
            currentRoleActionsPageIndex--;
            AppListItem.RoleActionListDataSource = BindList().Skip(currentRoleActionsPageIndex * 9).Take(9).ToList();
            if (currentRoleActionsPageIndex == 0)
            {
                brdPreviousRoleActions.IsEnabled = false;
                brdNextRoleActions.IsEnabled = true;
            }
        }

        /// <summary>
        /// The below method is used to operate the facility locations grid row selection.
        /// The view is navigated to the target page based on the selections.
        /// </summary>
        private void DataGrid1_GridRowSelected(object sender, SelectionChangedEventArgs e)
        {
            // Only every other selection change acts. Clearing SelectedItem, after a navigation or
            // after the hard-close warning, raises another selection change; the flip back to
            // false makes that second event do nothing, and the next real row pick flips the
            // toggle to true again.
            selection = !selection;
            if (selection)
            {
                if ((sender as DataGrid).SelectedItem != null)
                {
                    // A row is flagged IsDisable only when its ACTIVITYSTATUSCODE was "S" and the
                    // action is "MS-HRC-LOD-TLR" (see BindFacilityLocationsforActivity). That
                    // action refuses such a row with a message and clears the selection instead of
                    // navigating.
                    if (((FacilityLocation)(sender as DataGrid).SelectedItem).IsDisable == true && Actioncode == "MS-HRC-LOD-TLR")
                    {
                        MsgBox("Reverse soft close before hard close", "Mobile Manager", false);
                        (sender as DataGrid).SelectedItem = null;
                        return;
                    }
                    pagefrmCloseUnloadtrailer = null;
                    pagefrmHoldActiveLoc = null;
                    pagefrmTrailerCubing = null;
                    pagefrmOpenLoadtrailer = null;
                    pagefrmOpenUnloadtrailer = null;
                    pagefrmSoftCloseLoadTrailer = null;
                    pagefrmHardCloseLoadTrailer = null;
                    pagefrmSoftCloseLoadReverse = null;

                    // Copies the picked location's identity, trailer, length, survey flag and
                    // timestamp into the shared objholdActive, which every target page below
                    // receives. The facility id comes from the login data loaded by the last Bind
                    // call, so a Bind must have run before any row can be picked.
                    objholdActive.LocationNumber = (((sender as DataGrid).SelectedItem as FacilityLocation).locationNumber);
                    objholdActive.atdoordefinitionid = (((sender as DataGrid).SelectedItem as FacilityLocation).Atdoordefinitionid);
                    objholdActive.LocationUpdatedTimestamp = (((sender as DataGrid).SelectedItem as FacilityLocation).strUpdateddatetimestamp);
                    string trailerName = (((sender as DataGrid).SelectedItem as FacilityLocation).trailer);
                    objholdActive.TrailerNumber = trailerName;
                    objholdActive.TrailerLength = (((sender as DataGrid).SelectedItem as FacilityLocation).TrailerLength);
                    objholdActive.surveyRequiredAtFacility = (((sender as DataGrid).SelectedItem as FacilityLocation).surveyRequiredAtFacility);
                    objholdActive.Facilityid = Convert.ToInt32(objLoginType.FacilityID);
                    objholdActive.locationid = (((sender as DataGrid).SelectedItem as FacilityLocation).id);

                    // LocationNumber is read from the row's LocationNumber column, so this test
                    // skips only rows where that column was null.
                    if (objholdActive.LocationNumber != null)
                    {
                        // Only the action chosen in the role list decides the target page; each
                        // code below navigates and clears the selection.
                        if (Actioncode == "MS-HLD-ACT-LOC")
                        {
                            // After the reset above, this check depends only on NavigationService,
                            // so a page without a navigation host does nothing. The using block
                            // disposes the WaitCursor once the page is built and Navigate has been
                            // called.
                            if (pagefrmHoldActiveLoc == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmHoldActiveLoc = new frmHoldActiveLoc(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmHoldActiveLoc);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-RLS-HLD-LOC")
                        {
                            using (new WaitCursor())
                            {
                                // As in the activity search: the alert list for the door number
                                // without its ".0" or ".1" suffix, padded to three digits ("006").
                                int val = objholdActive.LocationNumber.Trim().IndexOf(".");
                                // Remove(val, 2) deletes the dot and exactly one character after
                                // it, so "6.0" becomes "6" and then "006". When there is no dot,
                                // the number is used as it stands before padding. This branch
                                // keeps no cached page and calls this.NavigationService directly.
                                string strlocation = val == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(val, 2);
                                frmManageAlertsList objfrmManageAlertsList = new frmManageAlertsList(strlocation.PadLeft(3, '0'));
                                this.NavigationService.Navigate(objfrmManageAlertsList);
                                (sender as DataGrid).SelectedItem = null;
                            }
                        }
                        else if (Actioncode == "MS-SET-TLR-CUB")
                        {
                            // trailerName is the mapped trailer text, so a location whose UNIT was
                            // "*None" passes "VA" from "VACANT".
                            if (pagefrmTrailerCubing == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    // The cubing page gets the first two characters of the trailer
                                    // name, or the whole name when it is shorter.
                                    pagefrmTrailerCubing = new frmTrailerCubing(objholdActive, trailerName.Length < 2 ? trailerName : trailerName.Substring(0, 2));

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmTrailerCubing);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-OPN-UNL-TLR")
                        {
                            // This branch and the next ones differ only in the page class they
                            // build. Each receives objholdActive and clears the grid selection
                            // after Navigate, which is what lets the toggle at the top pair up
                            // with the clearing event.
                            if (pagefrmOpenUnloadtrailer == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmOpenUnloadtrailer = new frmOpenUnloadtrailer(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmOpenUnloadtrailer);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-CLS-UNL-TLR")
                        {
                            if (pagefrmCloseUnloadtrailer == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmCloseUnloadtrailer = new frmCloseUnloadtrailer(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmCloseUnloadtrailer);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-OPN-LOD-TLR")
                        {
                            if (pagefrmOpenLoadtrailer == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmOpenLoadtrailer = new frmOpenLoadtrailer(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmOpenLoadtrailer);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-SFC-LOD-TLR")
                        {
                            if (pagefrmSoftCloseLoadTrailer == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmSoftCloseLoadTrailer = new frmSoftCloseLoadTrailer(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmSoftCloseLoadTrailer);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-HRC-LOD-TLR")
                        {
                            // Rows flagged IsDisable never reach this branch, because the check at
                            // the top of the handler has already returned for them.
                            if (pagefrmHardCloseLoadTrailer == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmHardCloseLoadTrailer = new frmHardCloseLoadTrailer(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmHardCloseLoadTrailer);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                        else if (Actioncode == "MS-RVS-SFC-LOD")
                        {
                            // Any other Actioncode, such as "MS-ACT-SEARCH", falls through every
                            // branch; nothing navigates and the row stays selected.
                            if (pagefrmSoftCloseLoadReverse == null && NavigationService != null)
                            {
                                using (new WaitCursor())
                                {
                                    pagefrmSoftCloseLoadReverse = new frmSoftCloseLoadReverse(objholdActive);

                                    if (NavigationService != null)
                                    {
                                        NavigationService.Navigate(pagefrmSoftCloseLoadReverse);
                                        (sender as DataGrid).SelectedItem = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the role screen by URI, which loads a new Role.xaml page instead of returning
        /// through the journal as btnback_MouseLeftButtonUp does.
        /// </summary>
        private void footerMain_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Shows the next nine facility rows from the cached FacilityLocationList without calling
        /// the service. The buttons are updated before the empty-slice check, so they change even
        /// when no new rows are bound.
        /// </summary>
        private void DataGrid1_NextMouseup(object sender, MouseButtonEventArgs e)
        {
            currentPageIndex++;
            DataGrid1.brdPrevious.IsEnabled = true;
            // The page count uses real division: 20 rows give Ceiling(20 / 9.0) = 3 pages, so Next
            // is disabled when the index reaches 2, which holds rows 18 and 19.
            double numPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(FacilityLocationList.Count) / Convert.ToDouble(9)));
            if (currentPageIndex == numPages - 1)
            {
                DataGrid1.brdNext.IsEnabled = false;
                DataGrid1.brdPrevious.IsEnabled = true;
            }
            var items = FacilityLocationList.Skip(currentPageIndex * 9).Take(9).ToList();
            if (items.Count == 0)
            { return; }
            DataGrid1.DataSource = items;
        }

        /// <summary>
        /// Steps back one page of nine. Every page before the last can go forward again, so Next is
        /// re-enabled on each step back, and Previous is disabled only at page 0.
        /// </summary>
        private void DataGrid1_PreviousMouseup(object sender, MouseButtonEventArgs e)
        {
            currentPageIndex--;
            DataGrid1.DataSource = FacilityLocationList.Skip(currentPageIndex * 9).Take(9).ToList();
            if (currentPageIndex == 0)
            {
                DataGrid1.brdPrevious.IsEnabled = false;
                DataGrid1.brdNext.IsEnabled = true;
            }
            else
            {
                DataGrid1.brdNext.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the next five activities from the cached ActivitiesList. It shares
        /// currentPageIndex with the facility grid; the search handlers reset the index to 0 before
        /// each search.
        /// </summary>
        private void ActivitesSearch1_NextMouseup(object sender, MouseButtonEventArgs e)
        {
            currentPageIndex++;
            ActivitesSearch1.brdPrevious.IsEnabled = true;
            var items = ActivitiesList.Skip(currentPageIndex * 5).Take(5).ToList();
            if (items.Count == 0)
            { return; }
            ActivitesSearch1.DataSource = items;
            // With 12 activities, Ceiling(12 / 5.0) = 3 pages, so Next is disabled at index 2,
            // which shows activities 10 and 11.
            if (currentPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(ActivitiesList.Count) / 5)) - 1)
            {
                ActivitesSearch1.brdNext.IsEnabled = false;
                ActivitesSearch1.brdPrevious.IsEnabled = true;
            }
        }

        /// <summary>
        /// Steps back five activities. Previous is disabled and Next re-enabled only when the index
        /// returns to 0; earlier steps leave Next as it was.
        /// </summary>
        private void ActivitesSearch1_PreviousMouseup(object sender, MouseButtonEventArgs e)
        {
            currentPageIndex--;
            ActivitesSearch1.DataSource = ActivitiesList.Skip(currentPageIndex * 5).Take(5).ToList();
            if (currentPageIndex == 0)
            {
                ActivitesSearch1.brdPrevious.IsEnabled = false;
                ActivitesSearch1.brdNext.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens the numeric keypad as a modal dialog, so ShowDialog blocks until it closes. Its
        /// UpdateSealText callback writes the typed text into the search box through
        /// UpdateFloorText.
        /// </summary>
        private void ActivitySearch_KeyPadMouseup(object sender, MouseButtonEventArgs e)
        {
            NumericKeyPad keypad = new NumericKeyPad();
            keypad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
            keypad.ShowDialog();
        }

        /// <summary>
        /// Keypad callback: replaces the whole search box text. The door and bay buttons read it
        /// later.
        /// </summary>
        private void UpdateFloorText(string text)
        {
            ActivitesSearch1.textBox1.Text = text;
        }

        /// <summary>
        /// Searches activities at a door. Up to three characters are accepted and ".0" is appended,
        /// so "12" is stored as "12.0" with "D". GetActivities strips the suffix again before
        /// calling the service, while the search row handler hands on the suffixed number. Longer
        /// input clears the grid and shows the no-results text without calling the service.
        /// </summary>
        private void ActivitySearch_DoorbuttonMouseup(object sender, EventArgs e)
        {
            lblErrorMsg.Content = string.Empty;
            if (ActivitesSearch1.textBox1.Text.Length <= 3)
            {
                ActivitySearchLocationNumber = (ActivitesSearch1.textBox1.Text) + ".0";
                ActivitySearchDoororBay = "D";
                // A new search starts on page 0, with Next enabled when more than five rows came
                // back.
                currentPageIndex = 0;
                ActivitesSearch1.DataSource = BindActivities(ActivitySearchLocationNumber, ActivitySearchDoororBay);
                ActivitesSearch1.brdPrevious.IsEnabled = false;
                ActivitesSearch1.brdNext.IsEnabled = ActivitiesList.Count > 5;
            }
            else
            {
                ActivitesSearch1.DataSource = null;
                lblErrorMsg.Content = "No Activities Search Found";
            }
        }

        /// <summary>
        /// Same as the door search, but it appends ".1" and stores "B", so "12" becomes "12.1". The
        /// service is still asked for "12"; only the door-or-bay argument differs.
        /// </summary>
        private void ActivitySearch_BaybuttonMouseup(object sender, EventArgs e)
        {
            lblErrorMsg.Content = string.Empty;
            if (ActivitesSearch1.textBox1.Text.Length <= 3)
            {
                ActivitySearchLocationNumber = (ActivitesSearch1.textBox1.Text) + ".1";
                ActivitySearchDoororBay = "B";
                currentPageIndex = 0;
                ActivitesSearch1.DataSource = BindActivities(ActivitySearchLocationNumber, ActivitySearchDoororBay);
                ActivitesSearch1.brdPrevious.IsEnabled = false;
                ActivitesSearch1.brdNext.IsEnabled = ActivitiesList.Count > 5;
            }
            else
            {
                ActivitesSearch1.DataSource = null;
                lblErrorMsg.Content = "No Activities Search Found";
            }

        }

        /// <summary>
        /// The below method is same as datagrid row selection
        /// </summary>
        private void DataGrid1_GridRowMouseup(object sender, MouseButtonEventArgs e)
        {
            // Same flow as the row-selection handler, without the selection toggle or clearing
            // SelectedItem.
            if ((sender as DataGrid).SelectedItem != null)
            {
                // On this path the hard-close refusal shows the message but leaves the row
                // selected, because there is no toggle here to keep in step.
                if (((FacilityLocation)(sender as DataGrid).SelectedItem).IsDisable == true && Actioncode == "MS-HRC-LOD-TLR")
                {
                    MsgBox("Reverse soft close before hard close", "Mobile Manager", false);
                    return;
                }
                pagefrmCloseUnloadtrailer = null;
                pagefrmHoldActiveLoc = null;
                pagefrmTrailerCubing = null;
                pagefrmOpenLoadtrailer = null;
                pagefrmOpenUnloadtrailer = null;
                pagefrmSoftCloseLoadTrailer = null;
                pagefrmHardCloseLoadTrailer = null;
                pagefrmSoftCloseLoadReverse = null;

                // Same field copy as the selection handler. objholdActive is overwritten even when
                // no branch below navigates.
                objholdActive.LocationNumber = (((sender as DataGrid).SelectedItem as FacilityLocation).locationNumber);
                objholdActive.atdoordefinitionid = (((sender as DataGrid).SelectedItem as FacilityLocation).Atdoordefinitionid);
                objholdActive.LocationUpdatedTimestamp = (((sender as DataGrid).SelectedItem as FacilityLocation).strUpdateddatetimestamp);
                string TrailerNumber = (((sender as DataGrid).SelectedItem as FacilityLocation).trailer);
                objholdActive.TrailerNumber = TrailerNumber;
                objholdActive.TrailerLength = (((sender as DataGrid).SelectedItem as FacilityLocation).TrailerLength);
                objholdActive.surveyRequiredAtFacility = (((sender as DataGrid).SelectedItem as FacilityLocation).surveyRequiredAtFacility);
                objholdActive.Facilityid = Convert.ToInt32(objLoginType.FacilityID);
                objholdActive.locationid = (((sender as DataGrid).SelectedItem as FacilityLocation).id);

                if (objholdActive.LocationNumber != null)
                {
                    // This handler has no "MS-RLS-HLD-LOC" branch, so that code navigates to the
                    // alert list only from the selection handler. None of the branches here clear
                    // SelectedItem.
                    if (Actioncode == "MS-HLD-ACT-LOC")
                    {
                        if (pagefrmHoldActiveLoc == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmHoldActiveLoc = new frmHoldActiveLoc(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmHoldActiveLoc);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-SET-TLR-CUB")
                    {
                        if (pagefrmTrailerCubing == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                // The first two characters of the trailer number, or the whole
                                // number when it is shorter.
                                pagefrmTrailerCubing = new frmTrailerCubing(objholdActive, TrailerNumber.Length < 2 ? TrailerNumber : TrailerNumber.Substring(0, 2));

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmTrailerCubing);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-OPN-UNL-TLR")
                    {
                        if (pagefrmOpenUnloadtrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmOpenUnloadtrailer = new frmOpenUnloadtrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmOpenUnloadtrailer);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-CLS-UNL-TLR")
                    {
                        if (pagefrmCloseUnloadtrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmCloseUnloadtrailer = new frmCloseUnloadtrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmCloseUnloadtrailer);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-OPN-LOD-TLR")
                    {
                        if (pagefrmOpenLoadtrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmOpenLoadtrailer = new frmOpenLoadtrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmOpenLoadtrailer);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-SFC-LOD-TLR")
                    {
                        if (pagefrmSoftCloseLoadTrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmSoftCloseLoadTrailer = new frmSoftCloseLoadTrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmSoftCloseLoadTrailer);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-HRC-LOD-TLR")
                    {
                        if (pagefrmHardCloseLoadTrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmHardCloseLoadTrailer = new frmHardCloseLoadTrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmHardCloseLoadTrailer);
                                }
                            }
                        }
                    }
                    else if (Actioncode == "MS-RVS-SFC-LOD")
                    {
                        if (pagefrmSoftCloseLoadReverse == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmSoftCloseLoadReverse = new frmSoftCloseLoadReverse(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmSoftCloseLoadReverse);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes a picked search result to its target page. Unlike the facility grid, the target
        /// comes from the row's own transaction code, not from Actioncode. The location number and
        /// door-or-bay come from the last search, not from the row. Activities carry no IsDisable
        /// flag, so no hard-close check runs here.
        /// </summary>
        private void ActivitesSearch1_GridRowMouseup(object sender, MouseButtonEventArgs e)
        {
            if ((sender as DataGrid).SelectedItem != null)
            {
                pagefrmCloseUnloadtrailer = null;
                pagefrmHoldActiveLoc = null;
                pagefrmTrailerCubing = null;
                pagefrmOpenLoadtrailer = null;
                pagefrmOpenUnloadtrailer = null;
                pagefrmSoftCloseLoadTrailer = null;
                pagefrmHardCloseLoadTrailer = null;
                pagefrmSoftCloseLoadReverse = null;

                objholdActive.LocationNumber = ActivitySearchLocationNumber;
                // objholdActive.LocationNumber keeps the suffix ("12.0"), while strlocation drops
                // the dot and one digit ("12") for the alert list, which pads it to "012".
                int val = ActivitySearchLocationNumber.Trim().IndexOf(".");
                string strlocation = val == -1 ? ActivitySearchLocationNumber : ActivitySearchLocationNumber.Trim().Remove(val, 2);
                objholdActive.atdoordefinitionid = (((sender as DataGrid).SelectedItem as Activities).atdoordefinitionid);
                objholdActive.DoororBay = ActivitySearchDoororBay;
                objholdActive.LocationUpdatedTimestamp = (((sender as DataGrid).SelectedItem as Activities).updatedtimestamp);
                string TrailerNumber = (((sender as DataGrid).SelectedItem as Activities).trailernumber);
                objholdActive.TrailerNumber = TrailerNumber;
                objholdActive.TrailerLength = (((sender as DataGrid).SelectedItem as Activities).TrailerLength);
                objholdActive.surveyRequiredAtFacility = (((sender as DataGrid).SelectedItem as Activities).surveyRequiredAtFacility);
                objholdActive.Facilityid = Convert.ToInt32(objLoginType.FacilityID);
                // The location id was turned into a string in BindActivities from a long column,
                // and it is parsed back to a long here for objholdActive.
                objholdActive.locationid = Convert.ToInt64(((sender as DataGrid).SelectedItem as Activities).locationid);
                // The row's TRANSACTIONCODE, trimmed below, picks the branch, so one search can
                // lead to different pages depending on which activity is tapped.
                string strTransactioncode = (((sender as DataGrid).SelectedItem as Activities).transactioncode);

                // After a search this is never null, because LocationNumber is the typed text with
                // ".0" or ".1" appended.
                if (objholdActive.LocationNumber != null)
                {
                    if (strTransactioncode.Trim() == "MS-HLD-ACT-LOC")
                    {
                        if (pagefrmHoldActiveLoc == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmHoldActiveLoc = new frmHoldActiveLoc(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmHoldActiveLoc);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-RLS-HLD-LOC")
                    {
                        using (new WaitCursor())
                        {
                            // Search input is at most three characters, so PadLeft always yields
                            // three: "12" becomes "012" and "123" stays as it is.
                            frmManageAlertsList objfrmManageAlertsList = new frmManageAlertsList(strlocation.PadLeft(3, '0'));
                            this.NavigationService.Navigate(objfrmManageAlertsList);
                            (sender as DataGrid).SelectedItem = null;
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-SET-TLR-CUB")
                    {
                        if (pagefrmTrailerCubing == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmTrailerCubing = new frmTrailerCubing(objholdActive, TrailerNumber.Length < 2 ? TrailerNumber : TrailerNumber.Substring(0, 2));

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmTrailerCubing);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-OPN-UNL-TLR")
                    {
                        if (pagefrmOpenUnloadtrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmOpenUnloadtrailer = new frmOpenUnloadtrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmOpenUnloadtrailer);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-CLS-UNL-TLR")
                    {
                        if (pagefrmCloseUnloadtrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmCloseUnloadtrailer = new frmCloseUnloadtrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmCloseUnloadtrailer);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-OPN-LOD-TLR")
                    {
                        if (pagefrmOpenLoadtrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmOpenLoadtrailer = new frmOpenLoadtrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmOpenLoadtrailer);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-SFC-LOD-TLR")
                    {
                        if (pagefrmSoftCloseLoadTrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmSoftCloseLoadTrailer = new frmSoftCloseLoadTrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmSoftCloseLoadTrailer);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-HRC-LOD-TLR")
                    {
                        if (pagefrmHardCloseLoadTrailer == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmHardCloseLoadTrailer = new frmHardCloseLoadTrailer(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmHardCloseLoadTrailer);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                    else if (strTransactioncode.Trim() == "MS-RVS-SFC-LOD")
                    {
                        if (pagefrmSoftCloseLoadReverse == null && NavigationService != null)
                        {
                            using (new WaitCursor())
                            {
                                pagefrmSoftCloseLoadReverse = new frmSoftCloseLoadReverse(objholdActive);

                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(pagefrmSoftCloseLoadReverse);
                                    (sender as DataGrid).SelectedItem = null;
                                }
                            }
                        }
                    }
                }
            }
        }


        private void DataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The below method is used to handle database service errors and call the activity list binding method.
        /// </summary>
        /// <returns>Returns a Datatable FacilityLocations</returns>
        private DataTable GetFacilityLocations(string activityStatusCode, string DoororBay)
        {
            // Returns the location table for one action and door-or-bay, or null after a handled
            // service error. Error responses come back as a table whose first row carries CODE and
            // HELPMESSAGE instead of locations.
            DataTable dt = null;
            string strStatus = "";
            int rowCount = 0;
            try
            {
                lblErrorMsg.Content = string.Empty;
                locationPresenter = new LocationPresenter(this);
                // Asks for page 1 with up to 1000 rows sorted by LOCATIONNUMBER ascending, so at
                // most 1000 locations reach the local nine-row paging. A new presenter is built on
                // each call, with this page as its view.
                dt = locationPresenter.getFacilityLocationsForActivity(ref strStatus, 1, 1000, "LOCATIONNUMBER", "ASC", ref rowCount, Convert.ToInt32(objLoginType.FacilityID), DoororBay, activityStatusCode);
                // Any status other than "N" counts as an error, and the first row's CODE picks the
                // message. FMA0007 writes a per-action empty-list text into the label instead of
                // showing a pop-up. Codes with no match show the row's HELPMESSAGE.
                if (dt == null || strStatus != "N" || dt == null)
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA0003")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA9997")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA9999")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        if (activityStatusCode == "MS-HLD-ACT-LOC")
                        {
                            lblErrorMsg.Content = ("No Hold Active Locations.");
                        }
                        else if (activityStatusCode == "MS-OPN-UNL-TLR")
                        {
                            lblErrorMsg.Content = ("No Open Unload Trailers Found.");
                        }
                        else if (activityStatusCode == "MS-CLS-UNL-TLR")
                        {
                            lblErrorMsg.Content = ("No Unloading Close Trailers Found.");
                        }
                        else if (activityStatusCode == "MS-OPN-LOD-TLR")
                        {
                            lblErrorMsg.Content = ("No Open Load Trailers Found.");
                        }
                        else if (activityStatusCode == "MS-SET-TLR-CUB")
                        {
                            lblErrorMsg.Content = ("No Trailers To Cube");
                        }
                        else if (activityStatusCode == "MS-SFC-LOD-TLR")
                        {
                            lblErrorMsg.Content = ("No Loading Trailers Found.");
                        }
                        else if (activityStatusCode == "MS-HRC-LOD-TLR")
                        {
                            lblErrorMsg.Content = ("No Loading Trailers Found");
                        }
                        else if (activityStatusCode == "MS-RVS-SFC-LOD")
                        {
                            lblErrorMsg.Content = ("No Soft Closed Trailers");
                        }
                        else
                        {
                            lblErrorMsg.Content = ("No Data meets your search criteria");
                        }

                    }
                    else
                    {
                        MsgBox(("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"]), "MobileSupervisor", false);
                    }
                    // Returning null makes BindFacilityLocationsforActivity clear its cached list
                    // and bind null to the grid.
                    dt = null;
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {
                // Data-layer errors whose message contains "communication error" show the
                // NETWORKERROR description. Other exceptions show their own message. In every
                // catch, dt is returned as it was when the exception was thrown.
                if (ex.Errormessage.Contains("communication error") == true)
                {
                    MsgBox((ErrorCodes.GetErrorDescription("NETWORKERROR")), "DataLayerCustomException", false);
                }
                else
                {
                    MsgBox(ex.Errormessage, "MobileSupervisor", false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor", false);

            }
            catch (Exception ex)
            {
                // Any other exception is reported with the class and method name, so the pop-up
                // shows where it came from.
                string strMsg = "ViewName: MobileSupervisor.View ClassType:" +
                 GetType().Name + " MethodName:GetFacilityLocations Errormessage: " + ex.Message;
                MsgBox(strMsg, "MobileSupervisor", false);
            }
            return dt;
        }

        /// <summary>
        /// The below method is to display the alert panel with a prompt to the user
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            // Shows a modal alert. OkButton relabels OK as "YES". Cancel is always labelled "NO"
            // but stays hidden unless DisplayCancelButton is true, and Hidden still keeps its
            // space in the layout. The result is the dialog's outcome cast to bool, and any
            // exception returns false; every call in this class ignores the result.
            try
            {
                frmAlertPopUp frmAlertPopUp = new frmAlertPopUp(DialogMsg, Title);
                frmAlertPopUp.Topmost = true;
                if (OkButton)
                {
                    frmAlertPopUp.BtnOKText = "YES";
                }
                frmAlertPopUp.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    frmAlertPopUp.DisplayCancel = Visibility.Hidden;
                }
                return (bool)frmAlertPopUp.ShowDialog();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The below method is used to handle database service errors and call the activity datatable response binding method.
        /// </summary>
        /// <returns>Sends Datatable Activities</returns>
        private DataTable GetActivities(string strlocationNum, string strDoororBay)
        {
            // Returns the activities the service lists for one location, or null after a handled
            // error. The error routing matches GetFacilityLocations.
            DataTable dt = null;
            string strStatus = "";
            try
            {
                lblErrorMsg.Content = string.Empty;
                rolePresenter = new RolePresenter(this);
                // Cuts the number at its first dot, so "12.0" becomes "12". Both search handlers
                // append a suffix, so a dot is present for every call made from them; without one,
                // IndexOf gives -1, Substring throws, and the general catch reports it.
                int val = strlocationNum.IndexOf('.');
                string strlocationnumber = strlocationNum.Substring(0, val);
                // The presenter receives the facility id, the bare location number and "D" or "B".
                dt = rolePresenter.getValidActionsForLocation(out strStatus, Convert.ToInt32(objLoginType.FacilityID), strlocationnumber, strDoororBay);
                // Unlike the facility fetch, FMA0007 becomes a pop-up here. FMA0004 is the
                // no-results case, which also empties the search grid.
                if (dt == null || strStatus != "N" || dt == null)
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA0003")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA9997")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA9999")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA0007")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        lblErrorMsg.Content = ("No Activities Search Found");
                        ActivitesSearch1.DataSource = null;
                    }
                    else
                    {
                        MsgBox(("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"]), "MobileSupervisor", false);
                    }
                    dt = null;
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error") == true)
                {
                    MsgBox((ErrorCodes.GetErrorDescription("NETWORKERROR")), "DataLayerCustomException", false);
                }
                else
                {
                    MsgBox(ex.Errormessage, "MobileSupervisor", false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor", false);

            }
            catch (Exception ex)
            {
                string strMsg = "ViewName: MobileSupervisor.View ClassType:" +
                 GetType().Name + " MethodName:GetActivities Errormessage: " + ex.Message;
                MsgBox(strMsg, "MobileSupervisor", false);
            }
            return dt;
        }

        /// <summary>
        /// The below method is used to Bind the Facility Location datatable rows with the FacilityLocation properties
        /// and bind them with the control class item source.
        /// </summary>
        /// <returns>Returns a List type object</returns>
        private List<FacilityLocation> BindFacilityLocationsforActivity(string activityStatusCode, string DoororBay)
        {
            // Reloads the login data from the application properties before every fetch, so the
            // facility id read in GetFacilityLocations comes from that stored object.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            dtFacilityLocations = GetFacilityLocations(activityStatusCode, DoororBay);
            if (dtFacilityLocations != null)
            {
                // Rebuilds the cached list from every row. IsDisable is true only when Actioncode
                // is "MS-HRC-LOD-TLR" and ACTIVITYSTATUSCODE trims to "S", so Actioncode must be
                // set before this call. A status of "S" also appends " (S)" to the activity text,
                // and a UNIT of "*None" becomes "VACANT". The long and DateTime columns are read
                // as non-nullable values, which throw on DBNull outside the Get method's try
                // block.
                FacilityLocationList = dtFacilityLocations.AsEnumerable()
                    .Select(row => new FacilityLocation
                    {
                        IsDisable = Actioncode == "MS-HRC-LOD-TLR" ? row.Field<string>("ACTIVITYSTATUSCODE").Trim() == "S" ? true : false : false,
                        door = row.Field<string>("LOCATIONDISPLAY"),
                        activity = row.Field<string>("ACTIVITYSTATUSCODE").Trim() == "S" ? row.Field<string>("USEDISPLAY").Trim() + " (S)" : row.Field<string>("USEDISPLAY"),
                        trailer = row.Field<string>("UNIT").Trim() == "*None" ? "VACANT" : row.Field<string>("UNIT"),
                        locationNumber = row.Field<string>("LocationNumber"),
                        Updateddatetimestamp = row.Field<DateTime>("UPDATETIMESTAMP"),
                        strUpdateddatetimestamp = row.Field<string>("CHARUPDATETIMESTAMP"),
                        id = row.Field<long>("ID"),
                        Atdoordefinitionid = row.Field<long>("ATDOORDEFINITIONID"),
                        TrailerLength = row.Field<long>("TRAILERLENGTH"),
                        surveyRequiredAtFacility = row.Field<string>("SURVEYREQUIREDATFACILITY")
                    }).ToList();

                // Returns page currentPageIndex of nine rows. Every caller resets the index to 0
                // first, so this is always the first nine rows.
                return FacilityLocationList.Skip(currentPageIndex * 9).Take(9).ToList();
            }
            // Null is returned when the service failed or had no data, so the grid is cleared and
            // no earlier action's locations stay cached for paging.
            FacilityLocationList.Clear();
            // Callers bind this null straight to the grid, and with the list cleared, Next stays
            // disabled.
            return null;
        }

        /// <summary>
        /// The below method is used to Bind the Activity datatable rows with the Activities properties
        /// and bind them with the control class item source.
        /// </summary>
        /// <returns>Returns a List type object</returns>
        private List<Activities> BindActivities(string strlocationNumber, string DoororBay)
        {
            // Same login reload as for facility locations.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            dtActivities = GetActivities(strlocationNumber, DoororBay);
            if (dtActivities != null)
            {
                // Each activity keeps its transaction code, which the search row handler routes
                // on, and its location id as a string.
                ActivitiesList = dtActivities.AsEnumerable()
                    .Select(row => new Activities
                    {
                        activity = row.Field<string>("TFUNCTION"),
                        updatedtimestamp = row.Field<string>("UPDATETIMESTAMP"),
                        trailernumber = row.Field<string>("TRAILERNUMBER"),
                        locationid = Convert.ToString(row.Field<long>("LOCATIONID")),
                        transactioncode = row.Field<string>("TRANSACTIONCODE"),
                        atdoordefinitionid = row.Field<long>("ATDOORDEFINITIONID"),
                        TrailerLength = row.Field<long>("TRAILERLENGTH"),
                        surveyRequiredAtFacility = row.Field<string>("SURVEYREQUIREDATFACILITY")
                    }).ToList();
                // Returns the current five-row page of the cached activities; the search handlers
                // reset the index to 0 first.
                return ActivitiesList.Skip(currentPageIndex * 5).Take(5).ToList();
            }
            // A failed or empty search clears the cache, so Next stays disabled and paging cannot
            // show rows from an earlier search.
            ActivitiesList.Clear();
            return null;
        }

        /// <summary>
        /// The below method is used to Bind the RoleActions datatable rows with the Role Action list control class
        /// and bind them with the control class item source.
        /// </summary>
        /// <returns>Returns a List type object</returns>
        private List<RoleActionList> BindList()
        {
            // Called by the constructor and by both role-list paging buttons, so each of them
            // calls the role service.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // GetRoleActions returns null when the service failed; the list then stays as it was
            // (empty at first), since the constructor and the paging buttons page through it.
            dtRoleActions = GetRoleActions();
            // Each row keeps ACTIONDESCRIPTION for display and ACTIONCODEVALUES, which the
            // selection handler trims and switches on. Count is "0" for every row.
            if (dtRoleActions != null)
                roleActionList = dtRoleActions.AsEnumerable()
                    .Select(row => new RoleActionList
                    {
                        Count = "0",
                        Actions = row.Field<string>("ACTIONDESCRIPTION"),
                        ActionCodes = row.Field<string>("ACTIONCODEVALUES")
                    }).ToList();


            return roleActionList;
        }

        /// <summary>
        /// The below method is used to handle database service errors and call the activity datatable response binding method.
        /// </summary>
        /// <returns>Returns a Datatable Role Actions</returns>
        private DataTable GetRoleActions()
        {
            // Fetches the role actions with "MOBSP" as both source arguments. A table with status
            // "N" is returned as it is. Any other status shows a message chosen by the first row's
            // CODE and returns null.
            DataTable dt = null;
            string strStatus = "";
            int rowCount = -1;
            try
            {
                rolePresenter = new RolePresenter(this);
                dt = rolePresenter.getRolesActionsByRoleSource(out strStatus, 1, "MOBSP", out rowCount, "MOBSP");
                if (dt == null || strStatus != "N")
                {
                    // A null table also reaches this branch and throws on Rows; the catch below
                    // shows that and the null is returned.
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA0003")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA9997")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA9999")), "MobileSupervisor", false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox((ErrorCodes.GetErrorDescription("FMA0007")), "MobileSupervisor", false);
                    }
                    else
                    {
                        MsgBox(("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"]), "MobileSupervisor", false);
                    }
                    // A null result makes BindList keep the list it already held.
                    dt = null;
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error") == true)
                {
                    MsgBox((ErrorCodes.GetErrorDescription("NETWORKERROR")), "DataLayerCustomException", false);
                }
                else
                {
                    MsgBox(ex.Errormessage, "MobileSupervisor", false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor", false);

            }
            catch (Exception ex)
            {
                string strMsg = "ViewName: MobileSupervisor.View ClassType:" +
                 GetType().Name + " MethodName:GetRoleActions Errormessage: " + ex.Message;
                MsgBox(strMsg, "MobileSupervisor", false);
            }
            return dt;
        }

        /// <summary>
        /// The below method is used to set values to private variable from the Role Action List item source
        /// </summary>
        private void demoListItem_SelectedIitemChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the list has no selected item; nothing is loaded then.
            if (AppListItem.SelectedIndex == -1)
            {
                return;
            }

            // CrossDockType keeps the whole selected item. The page index is reset because each
            // action loads its own list from page 0.
            CrossDockType = ((sender as ListBox).SelectedItem as RoleActionList);
            currentPageIndex = 0;
            // Every case except search sets Actioncode, the header and grid visibility before
            // binding. Actioncode must be set first because BindFacilityLocationsforActivity reads
            // it for IsDisable. All these cases load doors ("D") first, and only "MS-HLD-ACT-LOC"
            // makes the Bay tab visible.
            switch (((sender as ListBox).SelectedItem as RoleActionList).ActionCodes.Trim())
            {
                case "MS-HLD-ACT-LOC":
                    Bay.Visibility = System.Windows.Visibility.Visible;
                    HideActivitesSearch1Controls();      
                    Actioncode = "MS-HLD-ACT-LOC";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    // DoororBay travels to the target page inside objholdActive. A later Bay tab
                    // visit changes it to "B".
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "MS-OPN-UNL-TLR":
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    HideActivitesSearch1Controls();
                    Actioncode = "MS-OPN-UNL-TLR";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "MS-CLS-UNL-TLR":
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    HideActivitesSearch1Controls();
                    Actioncode = "MS-CLS-UNL-TLR";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "MS-OPN-LOD-TLR":
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    HideActivitesSearch1Controls();
                    Actioncode = "MS-OPN-LOD-TLR";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                // "MS-RLS-HLD-LOC" leaves objholdActive.DoororBay as it was. Its row branch sends
                // only the padded location number to the alert list.
                case "MS-RLS-HLD-LOC":
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    HideActivitesSearch1Controls();
                    Actioncode = "MS-RLS-HLD-LOC";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "MS-SET-TLR-CUB":
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    HideActivitesSearch1Controls();
                    Actioncode = "MS-SET-TLR-CUB";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                // The search action fetches nothing. It clears the error label, hides the grid and
                // tab control, and shows the search panel, which keeps whatever results it held.
                case "MS-ACT-SEARCH":
                    lblErrorMsg.Content = string.Empty;
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    Actioncode = "MS-ACT-SEARCH";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    HideDataGrid1controls();
                    ShowActivitesSearch1Controls();
                    break;
                case "MS-SFC-LOD-TLR":
                    HideActivitesSearch1Controls();
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    Actioncode = "MS-SFC-LOD-TLR";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "MS-HRC-LOD-TLR":
                    HideActivitesSearch1Controls();
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    Actioncode = "MS-HRC-LOD-TLR";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "MS-RVS-SFC-LOD":
                    HideActivitesSearch1Controls();
                    Bay.Visibility = System.Windows.Visibility.Collapsed;
                    Actioncode = "MS-RVS-SFC-LOD";
                    FrameHeader.Content = (((sender as ListBox).SelectedItem as RoleActionList).Actions).Trim();
                    ShowDataGrid1controls();
                    DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
                    objholdActive.DoororBay = "D";
                    tabControl1.Visibility = System.Windows.Visibility.Visible;
                    break;
                // An unknown code changes nothing in the switch, so Actioncode keeps the earlier
                // action, and the button reset below applies to that action's list.
                default:
                    break;
            }
            // Paging buttons reset to page 0 for whichever view is now showing. Next is enabled
            // only when a second page exists.
            if (Actioncode == "MS-ACT-SEARCH")
            {
                ActivitesSearch1.brdPrevious.IsEnabled = false;
                // Search pages hold five rows; ActivitiesList is from the previous search at this
                // point, which the search panel still shows.
                ActivitesSearch1.brdNext.IsEnabled = ActivitiesList.Count > 5 ? true : false;
            }
            else
            {
                DataGrid1.brdPrevious.IsEnabled = false;
                // More than nine cached locations means a second page exists; with exactly nine,
                // Next stays disabled.
                DataGrid1.brdNext.IsEnabled = FacilityLocationList.Count > 9 ? true : false;
            }
        }

        /// <summary>
        /// Collapses the location grid, its paging buttons and the tab control. The visibility
        /// checks make repeated calls change nothing.
        /// </summary>
        private void HideDataGrid1controls()
        {
            if (DataGrid1.Visibility == System.Windows.Visibility.Visible)
            {
                DataGrid1.Visibility = System.Windows.Visibility.Collapsed;
                DataGrid1.brdPrevious.Visibility = System.Windows.Visibility.Collapsed;
                DataGrid1.brdNext.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (tabControl1.Visibility == System.Windows.Visibility.Visible)
            {
                tabControl1.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reverses HideDataGrid1controls. It changes only visibility; the caller sets whether the
        /// paging buttons are enabled.
        /// </summary>
        private void ShowDataGrid1controls()
        {
            if (DataGrid1.Visibility == System.Windows.Visibility.Collapsed)
            {
                DataGrid1.Visibility = System.Windows.Visibility.Visible;
                DataGrid1.brdPrevious.Visibility = System.Windows.Visibility.Visible;
                DataGrid1.brdNext.Visibility = System.Windows.Visibility.Visible;
            }
            if (tabControl1.Visibility == System.Windows.Visibility.Collapsed)
            {
                tabControl1.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Makes the search panel and its paging buttons visible. Whether they are enabled is set
        /// by the selection handler and the searches.
        /// </summary>
        private void ShowActivitesSearch1Controls()
        {
            if (ActivitesSearch1.Visibility == System.Windows.Visibility.Collapsed)
            {
                ActivitesSearch1.Visibility = System.Windows.Visibility.Visible;
            }
            if (ActivitesSearch1.brdPrevious.Visibility == System.Windows.Visibility.Collapsed)
            {
                ActivitesSearch1.brdPrevious.Visibility = System.Windows.Visibility.Visible;
            }
            if (ActivitesSearch1.brdNext.Visibility == System.Windows.Visibility.Collapsed)
            {
                ActivitesSearch1.brdNext.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Collapses the search panel and its buttons so they take no layout space while a location
        /// list is shown.
        /// </summary>
        private void HideActivitesSearch1Controls()
        {
            if (ActivitesSearch1.Visibility == System.Windows.Visibility.Visible)
            {
                ActivitesSearch1.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (ActivitesSearch1.brdPrevious.Visibility == System.Windows.Visibility.Visible)
            {
                ActivitesSearch1.brdPrevious.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (ActivitesSearch1.brdNext.Visibility == System.Windows.Visibility.Visible)
            {
                ActivitesSearch1.brdNext.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Door_GotTouchCapture(object sender, TouchEventArgs e)
        {

        }

        /// <summary>
        /// The Door tab gaining focus reloads the current action's door locations from page 0,
        /// which calls the service on each focus. It does nothing until a role action is selected,
        /// because Actioncode is still unset before that.
        /// </summary>
        private void Door_GotFocus(object sender, RoutedEventArgs e)
        {

            if (AppListItem.SelectedIndex == -1)
            {
                return;
            }
            objholdActive.DoororBay = "D";
            currentPageIndex = 0;
            DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "D");
            DataGrid1.brdPrevious.IsEnabled = false;
            DataGrid1.brdNext.IsEnabled = FacilityLocationList.Count > 9 ? true : false;
        }

        /// <summary>
        /// Same as the Door handler, but with "B". This class makes the Bay tab visible only for
        /// "MS-HLD-ACT-LOC".
        /// </summary>
        private void Bay_GotFocus(object sender, RoutedEventArgs e)
        {
            if (AppListItem.SelectedIndex == -1)
            {
                return;
            }
            objholdActive.DoororBay = "B";
            currentPageIndex = 0;
            DataGrid1.DataSource = BindFacilityLocationsforActivity(Actioncode, "B");
            DataGrid1.brdPrevious.IsEnabled = false;
            DataGrid1.brdNext.IsEnabled = FacilityLocationList.Count > 9 ? true : false;
        }

        private void footerMain_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Records the vertical range of a drag over the grid. The first move after a reset sets
        /// both ends to the current Y, and later moves widen the range. Because zero means "not
        /// started", a first move at Y 0 is replaced by the next move.
        /// </summary>
        private void DataGrid1_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgrid = e.GetTouchPoint(DataGrid1);

            if (_minimumgrid.Equals(0))
            {
                _minimumgrid = _movePointgrid.Position.Y;
                _maximumgrid = _movePointgrid.Position.Y;
            }
            else
            {
                if (_movePointgrid.Position.Y < _minimumgrid)
                {
                    _minimumgrid = _movePointgrid.Position.Y;
                }
                if (_movePointgrid.Position.Y > _maximumgrid)
                {
                    _maximumgrid = _movePointgrid.Position.Y;
                }
            }
        }

        /// <summary>
        /// On lift, a range under 20 device-independent units counts as a tap. A drag from Y 100 to
        /// 130 gives 30 and is a scroll; from 100 to 110 gives 10 and is a tap. A touch with no
        /// moves gives 0 and is also a tap. The range is reset first, so the next gesture starts
        /// fresh.
        /// </summary>
        private void DataGrid1_TouchUp(object sender, TouchEventArgs e)
        {
            var movement = _maximumgrid - _minimumgrid;
            _maximumgrid = 0;
            _minimumgrid = 0;

            // a movement less than 20 is not considered a scroll
            if (movement < 20)
            {
                // check if the touch was on an item
                var touchPoint = e.GetTouchPoint(DataGrid1);
                // InputHitTest returns an IInputElement; a hit that is not a UIElement, such as a
                // content element, casts to null and ends the walk with nothing selected.
                var element = DataGrid1.InputHitTest(touchPoint.Position) as UIElement;
                while (element != null)
                {
                    // if element is our parent listbox, the user has most likely touched the background
                    if (element == DataGrid1)
                    {
                        return;
                    }
                    var item = element as System.Windows.Controls.DataGridRow;
                    if (item != null)
                    {
                        // the user has touched an item --> select it
                        item.IsSelected = true;
                        break;
                    }
                    else
                    {
                        // Climbs the visual tree until it reaches a row, which gets selected, or
                        // the grid itself, which means the touch was on the background.
                        element = VisualTreeHelper.GetParent(element) as UIElement;

                    }
                }
            }
        }
        /// <summary>
        /// Same range tracking as the grid, for the role action list.
        /// </summary>
        private void AppListItem_TouchMove(object sender, TouchEventArgs e)
        {
            _movePoint = e.GetTouchPoint(AppListItem);

            if (_minimum.Equals(0))
            {
                _minimum = _movePoint.Position.Y;
                _maximum = _movePoint.Position.Y;
            }
            else
            {
                if (_movePoint.Position.Y < _minimum)
                {
                    _minimum = _movePoint.Position.Y;
                }
                if (_movePoint.Position.Y > _maximum)
                {
                    _maximum = _movePoint.Position.Y;
                }
            }
        }

        /// <summary>
        /// Same tap test as the grid, but on the role list, where the walk looks for a ListBoxItem
        /// to select.
        /// </summary>
        private void AppListItem_TouchUp(object sender, TouchEventArgs e)
        {
            var movement = _maximum - _minimum;
            _maximum = 0;
            _minimum = 0;

            // a movement less than 20 is not considered a scroll
            if (movement < 20)
            {
                // check if the touch was on an item
                var touchPoint = e.GetTouchPoint(AppListItem);
                var element = AppListItem.InputHitTest(touchPoint.Position) as UIElement;
                while (element != null)
                {
                    // if element is our parent listbox, the user has most likely touched the background
                    if (element == AppListItem)
                    {
                        return;
                    }
                    var item = element as System.Windows.Controls.ListBoxItem;
                    if (item != null)
                    {
                        // the user has touched an item --> select it
                        item.IsSelected = true;
                        break;
                    }
                    else
                    {
                        element = VisualTreeHelper.GetParent(element) as UIElement;

                    }
                }
            }
        }

        /// <summary>
        /// Same range tracking as the grid, for the activity search panel.
        /// </summary>
        private void ActivitesSearch1_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridAct = e.GetTouchPoint(ActivitesSearch1);

            if (_minimumgridAct.Equals(0))
            {
                _minimumgridAct = _movePointgridAct.Position.Y;
                _maximumgridAct = _movePointgridAct.Position.Y;
            }
            else
            {
                if (_movePointgridAct.Position.Y < _minimumgridAct)
                {
                    _minimumgridAct = _movePointgridAct.Position.Y;
                }
                if (_movePointgridAct.Position.Y > _maximumgridAct)
                {
                    _maximumgridAct = _movePointgridAct.Position.Y;
                }
            }
        }

        /// <summary>
        /// Same tap test as the grid, on the activity search panel, selecting the touched
        /// DataGridRow.
        /// </summary>
        private void ActivitesSearch1_TouchUp(object sender, TouchEventArgs e)
        {
            var movement = _maximumgridAct - _minimumgridAct;
            _maximumgridAct = 0;
            _minimumgridAct = 0;

            // a movement less than 20 is not considered a scroll
            if (movement < 20)
            {
                // check if the touch was on an item
                var touchPoint = e.GetTouchPoint(ActivitesSearch1);
                var element = ActivitesSearch1.InputHitTest(touchPoint.Position) as UIElement;
                while (element != null)
                {
                    // if element is our parent listbox, the user has most likely touched the background
                    if (element == ActivitesSearch1)
                    {
                        return;
                    }
                    var item = element as System.Windows.Controls.DataGridRow;
                    if (item != null)
                    {
                        // the user has touched an item --> select it
                        item.IsSelected = true;
                        break;
                    }
                    else
                    {
                        element = VisualTreeHelper.GetParent(element) as UIElement;

                    }
                }
            }
        }
        /// <summary>
        /// Goes back one entry in the navigation journal when there is one and otherwise does
        /// nothing. The footer button instead opens Role.xaml as a new page.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }

        }
    }
}
