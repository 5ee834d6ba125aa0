/*
 * Shows a manifest's destination breakdown in a grid, four rows at a time: display name, count,
 * handling units loaded and weight loaded. The constructor takes the login context from the
 * application properties, creates a ManifestPresenter bound to this page, and loads the first
 * page. Each bind fetches the full destination table again through the presenter, copies the
 * current slice into a four-column table, and updates the Next and Previous buttons. Paging state
 * lives in startIndex, PageIndex and TotalRecords; the click handlers adjust these before
 * rebinding. Errors from the data and service layers are shown in a custom modal dialog.
 */
namespace MobileSupervisor.View
{
    using ZaltatecIT.ExceptionHelper;
    using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
    using ZaltatecIT.MobileSupervisor.Presenters;
    using ZaltatecIT.MobileSupervisor.Services.Entities;
    using MobileSupervisor.View.CommonShared;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for frmLeaveOnBoardDestination.xaml
    /// </summary>
    public partial class frmLeaveOnBoardDestination : Page, IManifestView
    {
        #region Private Variables
        /// <summary>
        /// Created in the constructor before the first bind, because every bind calls it.
        /// </summary>
        ManifestPresenter manifestPresenter;
        LoginType _logintype;

        public delegate void dgvDestinationdelegate(object sender, EventArgs e);

        /// <summary>
        /// Lets the owner of this page react to a click in the grid; the page itself only forwards
        /// the event.
        /// </summary>
        public event dgvDestinationdelegate dgvDestinationMouseup;
        #endregion Private Variables

        #region Properties

        /// <summary>
        /// Creates an empty LoginType on demand whenever the backing field is null, so readers
        /// never get null; assigning null only defers that creation.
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

        /// <summary>
        /// One-based page number passed to the pagination helper; it moves together with startIndex
        /// but is not clamped here.
        /// </summary>
        private int PageIndex { get; set; }

        /// <summary>
        /// Row count of the last fetched table, refreshed in GetDestinationDataTable on every bind.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based index of the first row on the current page.
        /// </summary>
        private int startIndex { get; set; }
         private long RoleID { get; set; }
         private long RegionID { get; set; }
         private long RegionTypeID { get; set; }
         private int ProfileRoleID { get; set; }
         private long DefaultRegionTypeID { get; set; }
         private string DefaultRoleName { get; set; }
         private long FacilityID { get; set; }
         private DataTable dtRoles { get; set; }
         private DataTable dtDestination { get; set; }
         private DataTable dtFacilities { get; set; }
         private string strRoleName { get; set; }
         private string strRegionName { get; set; }
         private int MaxPageSize = 1000;
         /// <summary>
         /// Rows per page; all slicing and the button state depend on this value.
         /// </summary>
         private int PageSize = 4;
        private int ManifestID { get; set; }
        private int NextCount { get; set; }

        

        #endregion Properties

        #region Constructor

        /// <summary>
        /// The manifest id is kept for every later refetch of its destinations.
        /// </summary>
        public frmLeaveOnBoardDestination(int manifestID)
            {
                
            InitializeComponent();
            lblMsg.Content = string.Empty;
            strRegionName = string.Empty;
            strRoleName = string.Empty;
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            NextCount = 1;

            // Expects a LoginType stored under "objLoginType"; if that entry is missing, the cast
            // yields null and the getter supplies a fresh LoginType with its default ids.
            objLoginType = (LoginType)(Application.Current.Properties["objLoginType"]);
            RoleID = objLoginType.RoleID;
            RegionID = objLoginType.RegionID;
            FacilityID = objLoginType.FacilityID;
            ManifestID = manifestID;
            DefaultRegionTypeID = 0;
            // Must come before BindDesinationData, which calls the presenter.
            manifestPresenter = new ManifestPresenter(this);
            BindDesinationData();
            
            }
        #endregion Constructor

        #region EventHandling

        private void btnPreview_Click(object sender, RoutedEventArgs e)
          {
              string msg = string.Empty;
              try
              {
                PageIndex -= 1;

                // Example with PageSize 4: startIndex 8 becomes 4, and startIndex 4 becomes 0
                // because it is not greater than the page size.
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
            catch (DataLayerCustomException ex)
            {
                DataLayerCustomException(ex);
            }
            catch (ServiceLayerCustomException sex)
            {
                 MsgBox(sex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                msg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(msg, "MobileSupervisor");
            }
          }
        private void btnNext_Click(object sender, RoutedEventArgs e)
          {
              string msg = string.Empty;
              try
              {
                PageIndex += 1;
                // Moves forward only if a row exists past the current page. Example: with 10 rows,
                // startIndex 4 moves to 8. From 8, the sum 12 is not below 10, so startIndex is
                // set to (10 / 4) * 4 = 8 by integer division and stays on the last page.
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
            catch (DataLayerCustomException ex)
            {
                DataLayerCustomException(ex);
            }
            catch (ServiceLayerCustomException sex)
            {
                 MsgBox(sex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                msg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(msg, "MobileSupervisor");
            }
          }

        #endregion EventHandlnig

        #region UserDefindMethods

        /// <summary>
        /// Method to Load Current Status count and items in Popup Datagrid, Every Next Click
        /// </summary>
        private void UpdateStatusAndBind()
        {
              // Paging rebinds only while the grid is visible; once Back hides it, the index
              // changes take effect on the next bind.
              if (dgvDestination.Visibility == System.Windows.Visibility.Visible)
              {
                  BindDesinationData();
              }
        }

        /// <summary>
        /// Builds the current page from the full table. Example: with 10 rows, startIndex 8 and
        /// PageSize 4, the sum 8 + 4 is not below 10, so maxRecord is 10 and rows 8 and 9 are
        /// copied.
        /// </summary>
        private DataTable GetDestinationDataTable()
        {
            DataTable dtDestinationTemp = new DataTable();
            // The page table declares only these four columns, which the grid binds to.
            dtDestinationTemp.Columns.Add("DESTINATIONDSPNAME");
            dtDestinationTemp.Columns.Add("COUNT");
            dtDestinationTemp.Columns.Add("totalHUsLoaded");
            dtDestinationTemp.Columns.Add("totalWeightLoaded");
            // Updated here, before the caller's SetPagination reads it, so the button state
            // matches the freshly fetched data.
            TotalRecords = dtDestination.Rows.Count;
            int maxRecord = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                maxRecord = (startIndex + PageSize);
            }
            else
            {
                maxRecord = TotalRecords;
            }
            for (int i = startIndex; i < maxRecord; i++)
            {
                dtDestinationTemp.ImportRow(dtDestination.Rows[i]);
            }
            return dtDestinationTemp;
        }
        #endregion UserDefindedMethods

        #region Events

        /// <summary>
        /// Logout button event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            // Closes the hosting window, not just this page.
            Close();
        }
        /// <summary>
        /// Bind Destination Details
        /// </summary>
        private void BindDesinationData()
          {
              string msg = string.Empty;
              int statuscode = 0;
              try
              {
                  string ErrorCode = string.Empty;
                  // The whole destination list is fetched again on every bind, and paging works on
                  // this local copy; statuscode is not examined here.
                  dtDestination = manifestPresenter.getManifestDetailsByDestinationDrop(ManifestID, out statuscode);
                  if (dtDestination != null)
                  {
                      dgvDestination.ItemsSource = GetDestinationDataTable().DefaultView;
                      // Enables or disables Next and Previous from the page size, page number and
                      // row count.
                      CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords,  btnNext, btnPrevious);
                      
                  }
                  else if (dtDestination != null)
                  {
                      if (dtDestination.Rows[0]["CODE"].ToString() == "FMA0003")
                      {
                          MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                      }
                      else if (dtDestination.Rows[0]["CODE"].ToString() == "FMA9997")
                      {
                          MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
                      }
                      else if (dtDestination.Rows[0]["CODE"].ToString() == "FMA9999")
                      {
                          MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                      }
                      else if (dtDestination.Rows[0]["CODE"].ToString() == "FMA0004")
                      {
                          MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                      }
                  }

              }
              catch (DataLayerCustomException ex)
              {
                  DataLayerCustomException(ex);
              }
              catch (ServiceLayerCustomException sex)
              {
                  MsgBox(sex.Errormessage.ToString(), "MobileSupervisor");
              }
              catch (Exception ex)
              {
                  msg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindLnsData Errormessage: " + ex.Message;
                  MsgBox(msg, "MobileSupervisor");
              }
          }

        /// <summary>
        /// Back to Manifest Details
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, RoutedEventArgs e)
          {
              // Back acts only while the grid is visible: it resets NextCount, reloads the data,
              // and then hides the grid.
              if (dgvDestination.Visibility == System.Windows.Visibility.Visible)
              {
                  NextCount = 1;
                  BindDesinationData();
                  dgvDestination.Visibility = System.Windows.Visibility.Hidden;
              }
          }
        /// <summary>
        /// Destination MoutUp in Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvDestination_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Forwards the click, with the original sender and arguments, to the subscribers of
            // dgvDestinationMouseup.
            dgvDestinationMouseup(sender, e);
        
        }
        
        private void image1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        #endregion Events

        

        #region Methods
        /// <summary>
        /// The page must sit directly inside a Window, because its Parent is cast to Window in
        /// order to close it.
        /// </summary>
        public void Close()
        {
            ((Window)this.Parent).Close();
        }
        /// <summary>
        /// Shows the same dialog as App.MsgBox, but any failure while showing it returns false
        /// instead of throwing. By default there is no Cancel button and the OK label is unchanged;
        /// the Cancel label is always set to "NO".
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            //Custom Message box Library
            try
            {
                frmAlertPopUp msg = new frmAlertPopUp(DialogMsg, Title);
                msg.Topmost = true;
                if (OkButton)
                {
                    msg.BtnOKText = "YES";
                }
                msg.BtnCancelText = "NO";
                //User not want to dispaly Cancel button, then call this method
                if (!DisplayCancelButton)
                {
                    msg.DisplayCancel = Visibility.Hidden;
                }
                // ShowDialog returns a nullable bool; reading Value when it is null throws, and
                // the catch below turns that into false.
                bool? ret = msg.ShowDialog();
                return ret.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion Methods


        #region ExceptionHandling
        /// <summary>
        /// Handle Data Layer exception on page level.
        /// </summary>
        /// <param name="ex">ExceptionType</param>
        private void DataLayerCustomException(DataLayerCustomException ex)
        {
            // A message containing "communication error" (a case-sensitive match) is replaced by
            // the generic network message from ErrorCodes; any other text is shown as it is.
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
            }
            else
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
            }
        }
        #endregion ExceptionHandling
    }
}
