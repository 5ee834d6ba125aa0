/*
 * Runs the page where a supervisor opens a load trailer at a door. A left panel shows either the
 * location summary or the manifest header, and a right panel pages through manifest, attracted and
 * blocked bills from the server. A wizard then walks through check questions, a seal choice and
 * rate questions before the open call. The constructor copies the HoldActive values into fields,
 * fills both header panels and creates four presenters that take this page as their view.
 * BindLocationData and DisplayManifestHeader set shared state: strManifestClass, strIsFlip,
 * ManifestID and the local manifest status. The trailer-setup check sets RESETFLAG, LTLCOMMERROR
 * and strTlrsetupResponse, and together these decide which wizard step may follow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Media;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Input;
using ZaltatecIT.ExceptionHelper;

namespace MobileSupervisor.View 
{
    public partial class frmOpenLoadtrailer : Page , 
                                ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.ISurveyview , 
                                ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.IManifestView,
                                ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.IBillView , 
                                ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.ILocationview
    {
        #region Partial Constructor to connect xaml and code behind
        /// <summary>
        /// Takes the held door or bay record and builds the page from it. The header and location
        /// lookups run at the end, after every field they read has been copied.
        /// </summary>
        public frmOpenLoadtrailer(ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive objholdActive)
        {
            InitializeComponent();
            // The button's Content string doubles as toggle state. rdbtnFright_Click compares it
            // against the exact text "Freight   >>", so these labels and their spacing must stay
            // identical in both places.
            rdbtnFright.IsChecked = true;
            rdbtnFright.Content = "Location   >>";
            surveyRequiredAtFacility = objholdActive.surveyRequiredAtFacility;
            // Starts with the location panel (Loc) visible and the manifest panel (Fri) hidden,
            // which matches the "Location   >>" label set above.
            Fri.Visibility = Visibility.Collapsed;
            Loc.Visibility = Visibility.Visible;
            _objholdActive = objholdActive;

            // Footer clicks return to the role page, and the header panel's button goes back in
            // navigation history.
            footerUnload.ButtonMouseup += new MobileSupervisor.View.Controls.FooterMenu.MouseUpdelegate(footerUnload_ButtonMouseup);
            hedearOpenUnloadPnl.OnButtonClick += new MobileSupervisor.View.Controls.WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);

            // Each presenter receives this page through one of the view interfaces the class
            // implements, so presenter callbacks land on this instance.
            surveryPresenter = new ZaltatecIT.MobileSupervisor.Presenters.SurveyPresenter(this);
            manifestPresenter = new ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter(this);
            billPresenter = new ZaltatecIT.MobileSupervisor.Presenters.BillPresenter(this);
            locationPresenter = new ZaltatecIT.MobileSupervisor.Presenters.LocationPresenter(this);

            // The login record is read from application-wide properties. If the key holds nothing,
            // the cast yields null and the objLoginType getter then lazily creates an empty
            // LoginType.
            objLoginType = (ZaltatecIT.MobileSupervisor.Services.Entities.LoginType)Application.Current.Properties["objLoginType"];
            

            // Paging starts on page 1 at row offset 0. The totals are filled in when a grid is
            // bound.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            // Filter "L" goes together with button1 drawn in yellow. Refresh_btn1_Click recovers
            // the active filter from which button is yellow, so the filter and the highlight must
            // always change together.
            strLoadFilter = "L";
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground =  Brushes.LightGray;
            button3.Foreground =  Brushes.LightGray;
            // The remote trailer-setup check is allowed until a communication failure sets this
            // flag.
            LTLCOMMERROR = false;

            // Copies the held record into fields. Later handlers use them without going back to
            // _objholdActive, except BindLocationData, which takes the record itself.
            _facilityid = objholdActive.Facilityid;
            _TrailerNumber = objholdActive.TrailerNumber;
            _DoororBay = objholdActive.DoororBay;
            _locationid = objholdActive.locationid;
            _atdoordefinitionid = objholdActive.atdoordefinitionid;
            _LocationNumber = objholdActive.LocationNumber;
            _LocationUpdatedTimestamp = objholdActive.LocationUpdatedTimestamp;
            // ManifestID stays 0 until DisplayManifestHeader reads an ID. A zero value means no
            // manifest, and the trailer-setup check and btnWzNext branch on that.
            ManifestID = 0;
            ManifestTransationID = 0;

            // DisplayManifestHeader sets ManifestID and the local manifest status.
            // BindLocationData then sets strIsFlip, strManifestClass and destinationfacility. The
            // survey code reads all of these later, so both calls must happen before the survey
            // tab is used.
            DisplayManifestHeader(_LocationNumber,_DoororBay);
            BindLocationData(_objholdActive);
            
            // Selecting the open-load tab last leaves the right panel on the open-load view after
            // all the setup above.
            rdbtnOpenLoad.IsChecked = true;
        }
        #endregion
        #region Private variables and Properties
        /// <summary>
        /// Kept so that rdbtnFright_Click can rerun BindLocationData with the same record when the
        /// user switches back to the location panel.
        /// </summary>
        ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive _objholdActive { get; set; }
        /// <summary>
        /// The getter never returns null: when nothing was stored, it creates and keeps an empty
        /// LoginType. Code that reads FacilityNumber may still meet an empty login record.
        /// </summary>
        public ZaltatecIT.MobileSupervisor.Services.Entities.LoginType objLoginType
        {
            get
            {
                if (_logintype == null)
                {
                    _logintype = new ZaltatecIT.MobileSupervisor.Services.Entities.LoginType();
                }
                return _logintype;
            }
            set { _logintype = value; }
        }

        #region Paging property
        /// <summary>
        /// PageIndex is 1-based and startIndex is the 0-based row offset sent to the server as
        /// startIndex + 1. TotalRecords is copied from the last record count in the Get*DataTable
        /// methods.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        #endregion

        #region Manifest properties
        /// <summary>
        /// Set to true when the trailer-setup check returns key 0, 2 or E. The user must then fix
        /// the trailer and press Reset before the check page lets them continue.
        /// </summary>
        private bool RESETFLAG { get; set; }
        /// <summary>
        /// Set to true when the remote setup check fails or cannot be reached. From then on the
        /// status question must be answered by hand, and LoadCheckItemQuestions skips the remote
        /// call.
        /// </summary>
        private bool LTLCOMMERROR { get; set; }
        /// <summary>
        /// Holds the current page of manifest rows. manifestrecCount is the server's total row
        /// count, not the page size.
        /// </summary>
        private DataTable dtManifest { get; set; }
        private int manifestrecCount { get; set; }
        /// <summary>
        /// dtAttract and dtBlock hold the current page of attracted or blocked bills, and
        /// attractRecCount and blockRecCount hold their server totals.
        /// </summary>
        private DataTable dtAttract { get; set; }
        private int attractRecCount { get; set; }
        private DataTable dtBlock { get; set; }
        private int blockRecCount { get; set; }
        private DataTable dtBlockbill { get; set; }
        private DataTable dtUnblockbill { get; set; }
        private string strManifestXML { get; set; }
        /// <summary>
        /// Holds one QuestionAnswerManifest per bill ID, kept across grid pages so the
        /// leave-on-board, lock and NA choices survive paging. GetManifestXML serialises it when
        /// the manifest is saved.
        /// </summary>
        private ArrayList ManifestQueAns = new ArrayList();
        private string strBillNumber { get; set; }
        private string strBillID { get; set; }
        /// <summary>
        /// Holds ROAD, CITY, STORE or empty, from the location summary. It picks the survey
        /// question filter, the setup-check call and most message texts.
        /// </summary>
        private string strManifestClass { get; set; }
        /// <summary>
        /// A value of "LTR" lets the remote setup check run even when a manifest exists.
        /// </summary>
        private string strLocalManifeststatuscode { get; set; }
        /// <summary>
        /// "Y" switches the survey to the flip action code and changes how the wizard moves between
        /// steps.
        /// </summary>
        private string strIsFlip { get; set; }
        /// <summary>
        /// Six rows per page, used both in the server paging request and when slicing rows for
        /// display.
        /// </summary>
        private int PageSize = 6;
        #endregion

        #region Survey properties
        /// <summary>
        /// Holds the last trailer-setup key: "A", "1", "0", "2" or "E". The code also forces "1"
        /// when the check is skipped. btnWzBack and btnWzNext test this value to allow or block
        /// steps.
        /// </summary>
        private string strTlrsetupResponse { get; set; }
        /// <summary>
        /// Copied from the held record. "N" removes the rate step and changes back and next
        /// navigation.
        /// </summary>
        private string surveyRequiredAtFacility { get; set; }
        private int ManifestID { get; set; }
        /// <summary>
        /// Holds the RecordCount returned by a successful manifest save. It is passed back in the
        /// open call.
        /// </summary>
        private int ManifestTransationID { get; set; }
        /// <summary>
        /// Destination facility number as text. It is converted to int for ConfirmTrailerSetup and
        /// shown without leading zeros in the mismatch message.
        /// </summary>
        private string destinationfacility { get; set; }
        /// <summary>
        /// "L" means loaded bills, " " means active bills and "*" means all bills. It selects which
        /// totals the header shows and which unit column fills TOTALPIECESLOADED.
        /// </summary>
        private string strLoadFilter { get; set; }


        #endregion
        #endregion

        #region Variable declaration
        /// <summary>
        /// _locationid goes to the open call. _atdoordefinitionid is narrowed to int for the bill
        /// block and unblock queries.
        /// </summary>
        private long _locationid , _atdoordefinitionid ;
        /// <summary>
        /// _LocationUpdatedTimestamp is sent back with the open call. A later change to the door is
        /// then reported by the server with code FMA0002.
        /// </summary>
        private string _LocationNumber,_DoororBay, _LocationUpdatedTimestamp;
        private string _TrailerNumber;
        private int _facilityid;
        /// <summary>
        /// Zero-based page index used by btnNext_Click and btnPreview_Click over Bills, and by
        /// LoadQuestions_back over all survey questions.
        /// </summary>
        private int currentPageIndex = 0;
        private List<Bill> Bills = new List<Bill>();
        #endregion

        #region Pagination
        /// <summary>
        /// Category codes that divide _SurveyQuestions into check items and rate items in
        /// rbtnSurvey_Checked.
        /// </summary>
        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        /// <summary>
        /// Once true, CaluculatePercentage always shows 100%. Only the final rate-page Next sets
        /// it.
        /// </summary>
        private bool isLastPage = false;
        /// <summary>
        /// Number of questions per wizard page. The check and rate loaders use Skip(2 × page
        /// index).Take(2).
        /// </summary>
        private const int maxShowRecord = 2;
        /// <summary>
        /// Zero-based page indexes into _checkQuestions and _rateQuestions. The back and next
        /// handlers move them.
        /// </summary>
        private int checkPageIndex;
        private int ratePageIndex;
        private const int maxChkListItem = 4;
        #endregion

        #region Presenters

        ZaltatecIT.MobileSupervisor.Services.Entities.LoginType _logintype;
        ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter manifestPresenter;
        ZaltatecIT.MobileSupervisor.Presenters.SurveyPresenter surveryPresenter;
        ZaltatecIT.MobileSupervisor.Presenters.BillPresenter billPresenter;
        ZaltatecIT.MobileSupervisor.Presenters.LocationPresenter locationPresenter;
        #endregion


        #region window header events
        /// <summary>
        /// Goes back one entry in navigation history. Nothing happens when there is no history.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        #endregion

        /*
         * Function Name : MsgBox Dialogbox Message with Options
         * Parameters : Alert Messages
         *    
         */

        #region MSG Box

        public bool MsgBox(string DialogMsg, string Title,
                                   bool DisplayCancelButton = false, bool OkButton = false)
        {

            // Shows frmAlertPopUp modally and returns its dialog result. OkButton relabels OK as
            // YES, and the Cancel button shows only when DisplayCancelButton is true. Any
            // exception returns false, so a failed confirmation counts as a "no". That includes a
            // null dialog result, which makes the bool cast throw.
            try
            {
                frmAlertPopUp Question = new frmAlertPopUp(DialogMsg, Title);
                Question.Topmost = true;
                if (OkButton == true) { Question.BtnOKText = "YES"; }
                Question.BtnCancelText = "NO";
                if (DisplayCancelButton == false) { Question.DisplayCancel = System.Windows.Visibility.Hidden; }
                return (bool)Question.ShowDialog();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Any footer click leaves this page for the role page, whatever the wizard state.
        /// </summary>
        void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

        
        // This method Bind Data to Bill Grid- Random Data
        private void BindBillGrid()
        {
            // Fills the Bills list by calling AddRecordToBillGrid. Each call appends ten more
            // entries.
            AddRecordToBillGrid();
        }
        // This method Adding bill data to list
        private void AddRecordToBillGrid()
        {
            // Adds ten bills. Every field is fixed except the pro number, which is built from
            // GetRandom.
            for (int i = 0; i < 10; i++)
            {
                Bill objBill = new Bill();
                // A pro number is "0" plus three digits, a dash, then "0" plus seven digits, for
                // example "0412-03561278". GetRandom adds the leading zero.
                objBill.ProNumber = GetRandom(3) + "-" + GetRandom(7);
                objBill.Destination = "010-CHA";
                objBill.Door = "010";
                objBill.Flags = "Inspection";
                objBill.Units = "3";
                objBill.Weight = "3100";
                objBill.LOB = "";
                objBill.Lock = "";
                Bills.Add(objBill);
            }
        }

        // This method provide a random number
        private static string GetRandom(int length)
        {
            // The result starts with "0" and each loop adds one digit. Next(0, 9) gives 0 to 8, so
            // 9 never appears. GetRandom(3) returns four characters, for example "0527".
            Random ran = new Random();
            string output = "0";
            for (int i = 0; i < length; i++)
                output += ran.Next(0, 9);
            return output;
        }

        // This method handling Next button.
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The last page index is Bills.Count / 8 in integer division, done before the
            // conversion to double. With 10 bills that is 1, so indexes 0 and 1 are allowed, and
            // at 1 Next does nothing.
            if (currentPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Bills.Count / 8))))
                return;
            currentPageIndex++;
        }

        // This method handling Preview button.
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the first page, so the index never goes below zero.
            if (currentPageIndex == 0)
                return;
            currentPageIndex--;

        }

        /// <summary>
        /// dtQuestions is assigned by GetQuestions from the filtered table. dtSurveyControls is
        /// assigned by GetSurveyActionControls.
        /// </summary>
        public DataTable dtQuestions { get; set; }
        public DataTable dtSurveyControls { get; set; }

        /// <summary>
        /// Fetches up to 100 survey questions for the flip or open-load action, then keeps the ones
        /// that fit the manifest class, sorted by SORTORDER. It returns null when the class needs
        /// no survey or on an unexpected exception. After a shown error code it returns the null
        /// dt.
        /// </summary>
        private DataTable GetQuestionsDataTable()
        {
            string strErrMsg = string.Empty;           
            // This local hides the dtQuestions property, so the property changes only through
            // GetQuestions.
            DataTable dtQuestions = null;
            DataTable dt = null;
            string strMessageIndicator = "";
            int RecordCount = 0;
            try
            {
                // strIsFlip decides which of the two survey action codes is asked for. The same
                // split appears in GetSurveyActionControlsDataTable, and both must agree.
                if (strIsFlip == "Y")
                {
                    dtQuestions = surveryPresenter.getSurveyActionQuestions(ref strMessageIndicator, 1, 100, ref RecordCount, "Y", "MS-FLP-UNL-TLR", "*", "R");
                }
                else
                {
                    dtQuestions = surveryPresenter.getSurveyActionQuestions(ref strMessageIndicator, 1, 100, ref RecordCount, "Y", "MS-OPN-LOD-TLR", "*", "R");
                }
                // Success means a table came back and the indicator is "N". Anything else is read
                // as a status row.
                if (dtQuestions != null && strMessageIndicator == "N")
                {
                    if (strManifestClass == "ROAD")
                    {
                        // ROAD drops the city status question, and CITY below drops the road one,
                        // so only one trailer-status question stays. If the filter removes every
                        // row, CopyToDataTable throws and the general catch returns null.
                        dt = dtQuestions.Select("SURVEYQUESTIONLONGCODE <> 'TLR-STS-CITY'").CopyToDataTable();
                        // The sort is applied through DefaultView, and ToTable then materialises
                        // the rows in SORTORDER ascending order.
                        dt.DefaultView.Sort = "SORTORDER ASC";
                        dt = dt.DefaultView.ToTable();
                    }
                    else if (strManifestClass == "CITY")
                    {
                        dt = dtQuestions.Select("SURVEYQUESTIONLONGCODE <> 'TLR-STS-ROAD'").CopyToDataTable();
                        dt.DefaultView.Sort = "SORTORDER ASC";
                        dt = dt.DefaultView.ToTable();
                    }
                    else
                    {
                        // Any other class, such as STORE or an empty class, skips the survey: it
                        // fires Next in code, shows the open page and returns null. GetQuestions
                        // then throws inside its try when it projects the null table, so it
                        // returns null too.
                        btnWzNext.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                        stkpnlOpenPage.Visibility = Visibility.Visible;
                        return null;
                    }
                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                 "MobileSupervisor", false, false);

                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA9997")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(),
                                                 "MobileSupervisor", false, false);

                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                 "MobileSupervisor", false, false);
                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() != "FMA0007")
                {
                    // Unknown codes show the row's HELPMESSAGE after a fixed prefix.
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtQuestions.Rows[0]["HELPMESSAGE"].ToString(),
                                                     "MobileSupervisor", false, false);
                }
            }
            //Data Exceptions 
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                // Data-layer exceptions whose text contains "communication error" show the shared
                // network message. Any other data-layer exception shows its own text.
                if (Dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // Unlike the other catches, this one shows nothing and returns null. The caller
                // then has no questions and gives no visible sign.
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestionsDataTable Errormessage: " + ex.Message;
                return null;
            }
            return dt;
        }
        /// <summary>
        /// Projects the filtered question table into SurveyActionQuestions objects and stores them
        /// in _SurveyQuestions. If a column is missing or has the wrong type, for example
        /// SURVEYQUESTIONID not being a long, the exception is caught, the method returns null and
        /// _SurveyQuestions keeps its earlier list.
        /// </summary>
        public List<MobileSupervisor.View.Utility.SurveyActionQuestions> GetQuestions()
        {
            string strErrMsg = string.Empty;           

            try
            {
                dtQuestions = GetQuestionsDataTable();
                _SurveyQuestions = dtQuestions.AsEnumerable().Select(row => new MobileSupervisor.View.Utility.SurveyActionQuestions
                {
                    QuestionId = row.Field<long>("SURVEYQUESTIONID"),
                    Question = row.Field<string>("SURVEYQUESTIONLONGDESC"),
                    ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                    CategoryType = row.Field<string>("SURVEYCATEGORYCODE"),
                    QuestionCode = row.Field<string>("SURVEYQUESTIONLONGCODE"),
                    IsRequired = row.Field<string>("IsRequired")
                }).ToList();
            }
            catch (Exception ex)
            {
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestions Errormessage: " + ex.Message;
                return null;
            }
            // The returned list is the same instance later split into check and rate lists.
            // AnswerValue written on those items is therefore written on these.
            return _SurveyQuestions;
        }

        /// <summary>
        /// The full question list for the current action. It is replaced only by a successful
        /// GetQuestions.
        /// </summary>
        private List<MobileSupervisor.View.Utility.SurveyActionQuestions> _SurveyQuestions;

        /// <summary>
        /// Fetches the answer options for every question type of the action. strErrMsg here carries
        /// the service's message indicator, with "N" meaning success.
        /// </summary>
        private DataTable GetSurveyActionControlsDataTable()
        {
            string strErrMsg = string.Empty;
            int RecordCount = 0;
            DataTable dtSurveyActionControls = null;
            try
            {
                if (strIsFlip == "Y")
                {
                    dtSurveyActionControls =  surveryPresenter.getSurveyActionControls(ref strErrMsg, ref RecordCount, "MS-FLP-UNL-TLR", "*");
                }
                else
                {
                    dtSurveyActionControls =   surveryPresenter.getSurveyActionControls(ref strErrMsg, ref RecordCount, "MS-OPN-LOD-TLR", "*");
                }
                // The success branch is empty because the fetched table is returned as it is.
                if (dtSurveyActionControls != null && strErrMsg == "N")
                {
                    
                }
                else if (dtSurveyActionControls.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                 "MobileSupervisor", false, false);

                }
                else if (dtSurveyActionControls.Rows[0]["CODE"].ToString() == "FMA9997")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(),
                                                 "MobileSupervisor", false, false);

                }
                else if (dtSurveyActionControls.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                 "MobileSupervisor", false, false);
                }
                else if (dtSurveyActionControls.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(),
                                                 "MobileSupervisor", false, false);
                }
                else
                {
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtSurveyActionControls.Rows[0]["HELPMESSAGE"].ToString(),
                                                     "MobileSupervisor", false, false);
                }
            }
            //Data Exceptions 
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                if (Dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                 "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // An unexpected error shows a message with the method name and still returns
                // whatever table was fetched, possibly null.
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControlsDataTable Errormessage: " + ex.Message;
                MsgBox(strErrMsg,
                                    "MobileSupervisor", false, false);
            }
            return dtSurveyActionControls;
        }
        /// <summary>
        /// Turns the control table into SurveyActionControls. The five answer texts are joined with
        /// commas, so "Yes", "No" and three nulls give "Yes,No,,,". If the fetch returned null, the
        /// projection throws and the catch shows a message.
        /// </summary>
        private void GetSurveyActionControls()
        {
            string strErrMsg = string.Empty;         
            try
            {
                //Get the Survey Control Actions with valid data
                dtSurveyControls = GetSurveyActionControlsDataTable();

                
                // The loaders later look up the first entry whose ControlType and CategoryType
                // match a question. A question without a matching entry is never drawn.
                _SurveyActionControls = dtSurveyControls.AsEnumerable().Select(row => new MobileSupervisor.View.Utility.SurveyActionControls
                {
                    ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                    ControlValues = row.Field<string>("ANSWERTEXT1")
                                + "," + row.Field<string>("ANSWERTEXT2")
                                + "," + row.Field<string>("ANSWERTEXT3")
                                + "," + row.Field<string>("ANSWERTEXT4")
                                + "," + row.Field<string>("ANSWERTEXT5"),
                    CategoryType = row.Field<string>("SURVEYCATEGORYCODE"),
                }).ToList();
            }

            catch (Exception ex)
            {

                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControls Errormessage: " + ex.Message;

                MsgBox(strErrMsg,
                                    "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Replaced on each call to GetSurveyActionControls. The check, rate and back-loaders all
        /// leave their panel empty when this is null or empty.
        /// </summary>
        private List<MobileSupervisor.View.Utility.SurveyActionControls> _SurveyActionControls; 

        #region Finalized Lists



        /// <summary>
        /// Rebuilt by rbtnSurvey_Checked from _SurveyQuestions by category. They hold the same
        /// question objects, not copies.
        /// </summary>
        private List<MobileSupervisor.View.Utility.SurveyActionQuestions> _checkQuestions
            = new List<MobileSupervisor.View.Utility.SurveyActionQuestions>();
        private List<MobileSupervisor.View.Utility.SurveyActionQuestions> _rateQuestions
            = new List<MobileSupervisor.View.Utility.SurveyActionQuestions>();
        /// <summary>
        /// GetCheckedSelectedItem appends the temp list into the final list.
        /// </summary>
        private List<MobileSupervisor.View.Controls.SurveyCheckItem> tempFinalSurveyCheckItems =
            new List<MobileSupervisor.View.Controls.SurveyCheckItem>();
        private List<MobileSupervisor.View.Controls.SurveyCheckItem> FinalSurveyCheckItems =
            new List<MobileSupervisor.View.Controls.SurveyCheckItem>();
        /// <summary>
        /// Answered questions keyed by QuestionId. The values are the same objects stored in the
        /// controls' Tag, so these dictionaries feed the open-call XML and the open-page counts.
        /// </summary>
        private Dictionary<long, MobileSupervisor.View.Utility.SurveyActionQuestions> FinalCheckAnswerList =
            new Dictionary<long, MobileSupervisor.View.Utility.SurveyActionQuestions>();
        private Dictionary<long, MobileSupervisor.View.Utility.SurveyActionQuestions> FinalRateAnswerList =
            new Dictionary<long, MobileSupervisor.View.Utility.SurveyActionQuestions>();


        /// <summary>
        /// Collects answers only from the controls now in the check and rate panels. Entries from
        /// earlier pages stay in the dictionaries until that page is shown again and its answer is
        /// cleared.
        /// </summary>
        public void GetAnswers()
        {
            foreach (var ctrl in stkpnlCheck.Children)
            {
                string strType = ctrl.GetType().Name;
                if (strType == "UCToogleButton")
                {
                    // For an answered toggle, any old entry is removed and the question added
                    // again. Remove does nothing when the key is absent, so Add never meets a
                    // duplicate key.
                    if (!string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                    {

                        FinalCheckAnswerList.Remove(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId);
                        FinalCheckAnswerList.Add(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId,
                            (ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions
                            );
                    }
                    else
                    {
                        // A cleared answer removes the entry, so the open-page count no longer
                        // includes it.
                        if (FinalCheckAnswerList.ContainsKey(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId))
                            FinalCheckAnswerList.Remove(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId);
                    }
                }
                else if (strType == "RateList")
                {
                    // A rate control placed on the check page is counted in the check dictionary,
                    // not the rate dictionary.
                    MobileSupervisor.View.Utility.SurveyActionQuestions rateQuestion = (ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions;
                    FinalCheckAnswerList.Remove(rateQuestion.QuestionId);
                    if (!string.IsNullOrEmpty(rateQuestion.AnswerValue))
                        FinalCheckAnswerList.Add(rateQuestion.QuestionId, rateQuestion);
                }
            }
            // The rate panel follows the same rules, with both control types going into
            // FinalRateAnswerList.
            foreach (var ctrl in stkpnlRate.Children)
            {
                string strType = ctrl.GetType().Name;
                if (strType == "RateList")
                {
                    if (!string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                    {

                        FinalRateAnswerList.Remove(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId);
                        FinalRateAnswerList.Add(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId,
                             (ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions
                             );
                    }
                    else
                    {
                        if (FinalRateAnswerList.ContainsKey(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId))
                            FinalRateAnswerList.Remove(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionId);
                    }
                }
                else if (strType == "UCToogleButton")
                {
                    MobileSupervisor.View.Utility.SurveyActionQuestions toggleQuestion = (ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions;
                    FinalRateAnswerList.Remove(toggleQuestion.QuestionId);
                    if (!string.IsNullOrEmpty(toggleQuestion.AnswerValue))
                        FinalRateAnswerList.Add(toggleQuestion.QuestionId, toggleQuestion);
                }
            }
        }
        #endregion

        #region LoadItemQuestions
        /* Load Check Items  */
        private void LoadCheckItemQuestions()
        {
            // Draws the current check page, two questions at a time. For an unanswered
            // trailer-status question it asks the remote system to confirm setup, retries while
            // the reply is FMA0995, and turns the processing key into locked answers, messages and
            // RESETFLAG. It can also move the wizard forward itself by raising a Next click.
            DataTable dt = null;
            string strProcessingKey = "0";
            string strMessage = string.Empty;

            int tlrSetup = 0;

            string txt = tbDestination.Text.Trim();
            int index = txt.IndexOf("-");
            
            // The page is shown and cleared before the early returns, so empty question or control
            // lists leave a blank check page.
            stkPnlSurveyPage.Visibility = Visibility.Visible;
            stkpnlCheck.Children.Clear();

            try
            {
                if (_checkQuestions == null || _checkQuestions.Count == 0)
                    return;
                if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                    return;

                // Page index 1 with two questions per page skips two and shows the third and
                // fourth check questions.
                foreach (MobileSupervisor.View.Utility.SurveyActionQuestions question in
                    _checkQuestions.Skip(maxShowRecord * checkPageIndex).Take(maxShowRecord).ToList())
                {
                    MobileSupervisor.View.Utility.SurveyActionControls asc =
                        _SurveyActionControls.FirstOrDefault(p =>
                            p.ControlType == question.ControlType && p.CategoryType == question.CategoryType
                            );
                    if (asc != null)
                    {
                        // ControlType is compared untrimmed here. LoadRateItemQuestions trims it,
                        // so padded codes match only on the rate page.
                        switch (question.ControlType)
                        {
                            case "BOLYN":
                                // The question goes into Tag. The option and reset handlers read
                                // it back to store AnswerValue on the same object.
                                MobileSupervisor.View.Controls.UCToogleButton thisToggleButton = new MobileSupervisor.View.Controls.UCToogleButton()
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = asc.ResultValues,
                                    Tag = question
                                };
                                thisToggleButton.ResetButtonClick += new MobileSupervisor.View.Controls.UCToogleButton.ButtonClickEventHandler(thisToggleButton_ResetButtonClick);
                                thisToggleButton.OptionChanged += new MobileSupervisor.View.Controls.UCToogleButton.OptionChangedEventHandler(thisToggleButton_OptionChanged);
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                {
                                    // The trailer-status question is recognised by its display
                                    // text, so the check depends on these exact wording strings.
                                    if ((thisToggleButton.QuestionText.Trim() == "Trailer Setup Complete") || (thisToggleButton.QuestionText.Trim() == "Trailer Status Verified"))
                                    {
                                        // The remote check runs only when there is no manifest or
                                        // the local manifest status is LTR, and no earlier
                                        // communication failure has been recorded.
                                        if (((ManifestID == 0) || (strLocalManifeststatuscode.ToUpper() == "LTR")) && !LTLCOMMERROR)
                                        {
                                            if (strManifestClass == "ROAD")
                                            {
                                                // The facility number loses its leading zeros before
                                                // conversion, so "0045" becomes 45. The destination
                                                // facility must also be numeric text.
                                                dt = surveryPresenter.ConfirmTrailerSetup(
                                                                       ref strMessage
                                                                      , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                      , _TrailerNumber.Trim()
                                                                      , Convert.ToInt32(destinationfacility)
                                                                      , ref strProcessingKey
                                                                      , ref tlrSetup
                                                                      );
                                            }
                                            else if (strManifestClass == "CITY")
                                            {
                                                // City trailers are checked without a destination
                                                // and give no tlrSetup value.
                                                dt = surveryPresenter.ConfirmCityTrailerFromDock(
                                                                        ref strMessage
                                                                      , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                      , _TrailerNumber.Trim()
                                                                      , ref strProcessingKey
                                                                      );
                                            }
                                            // FMA9995 is retried, giving up to four attempts in
                                            // total for each class. Only the fourth FMA9995 shows
                                            // a message. A different code after a retry leaves dt
                                            // as it is, and the result branches below treat it as
                                            // a failure.
                                            if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                            {
                                                if (strManifestClass == "ROAD")
                                                {
                                                    dt = surveryPresenter.ConfirmTrailerSetup(
                                                                       ref strMessage
                                                                      , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                      , _TrailerNumber.Trim()
                                                                      , Convert.ToInt32(destinationfacility)
                                                                      , ref strProcessingKey
                                                                      , ref tlrSetup
                                                                      );
                                                    if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                                    {
                                                        dt = surveryPresenter.ConfirmTrailerSetup(
                                                                       ref strMessage
                                                                      , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                      , _TrailerNumber.Trim()
                                                                      , Convert.ToInt32(destinationfacility)
                                                                      , ref strProcessingKey
                                                                      , ref tlrSetup
                                                                      );
                                                        if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                                        {
                                                            dt = surveryPresenter.ConfirmTrailerSetup(
                                                                       ref strMessage
                                                                      , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                      , _TrailerNumber.Trim()
                                                                      , Convert.ToInt32(destinationfacility)
                                                                      , ref strProcessingKey
                                                                      , ref tlrSetup
                                                                      );

                                                            if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                                            {
                                                                MsgBox(ErrorCodes.GetErrorDescription("FMA9995").ToString(),
                                                                                             "MobileSupervisor", false, false);
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (strManifestClass == "CITY")
                                                {
                                                    dt = surveryPresenter.ConfirmCityTrailerFromDock(
                                                                          ref strMessage
                                                                        , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                        , _TrailerNumber.Trim()
                                                                        , ref strProcessingKey
                                                                        );

                                                    if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                                    {
                                                        dt = surveryPresenter.ConfirmCityTrailerFromDock(
                                                                          ref strMessage
                                                                        , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                        , _TrailerNumber.Trim()
                                                                        , ref strProcessingKey
                                                                        );
                                                        if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                                        {
                                                            dt = surveryPresenter.ConfirmCityTrailerFromDock(
                                                                          ref strMessage
                                                                        , Convert.ToInt32(objLoginType.FacilityNumber.TrimStart(new char[] { '0' }))
                                                                        , _TrailerNumber.Trim()
                                                                        , ref strProcessingKey
                                                                        );
                                                            if (dt != null && dt.Rows[0]["CODE"].ToString() == "FMA9995")
                                                            {
                                                                MsgBox(ErrorCodes.GetErrorDescription("FMA9995").ToString(),
                                                                                             "MobileSupervisor", false, false);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // A successful call returns no table and sets the
                                            // indicator to "N". The processing key then decides
                                            // what to show.
                                            if (dt == null && strMessage == "N")
                                            {
                                                // Key A (road only) means setup is already complete.
                                                // The answer is fixed to YES, every button is
                                                // locked, and the wizard moves on to the open page.
                                                if ((strProcessingKey == "A") && (strManifestClass == "ROAD"))
                                                {
                                                    strTlrsetupResponse = strProcessingKey;
                                                    thisToggleButton.SetSelectedRadioButton("YES");
                                                    thisToggleButton.YES.IsEnabled = false;
                                                    thisToggleButton.NO.IsEnabled = false;
                                                    thisToggleButton.RESET.IsEnabled = false;
                                                    tblCheck.Text = "Trailer Setup has been completed for the Trailer " + _TrailerNumber.Trim();
                                                    tblCheck.Foreground = Brushes.Red;
                                                    tblTrailerStatus.Text = "Trailer Setup has been completed for the Trailer.";
                                                    RESETFLAG = false;
                                                    btnWzNext.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                                                    stkpnlOpenPage.Visibility = Visibility.Visible;
                                                }
                                                else if (strProcessingKey == "1")
                                                {
                                                    strTlrsetupResponse = strProcessingKey;
                                                    thisToggleButton.SetSelectedRadioButton("YES");
                                                    thisToggleButton.YES.IsEnabled = false;
                                                    thisToggleButton.NO.IsEnabled = false;
                                                    thisToggleButton.RESET.IsEnabled = false;
                                                    if (strManifestClass == "ROAD")
                                                    {
                                                        tblCheck.Text = "Trailer Setup has been validated for the Trailer " + _TrailerNumber.Trim();
                                                        tblCheck.Foreground = Brushes.Red;
                                                        tblTrailerStatus.Text = "Trailer Setup has been validated for the Trailer.";
                                                    }
                                                    else if (strManifestClass == "CITY")
                                                    {
                                                        tblCheck.Text = "City Trailer Status has been validated for the Trailer " + _TrailerNumber.Trim();
                                                        tblCheck.Foreground = Brushes.Red;
                                                        tblTrailerStatus.Text = "City Trailer Status has been validated for the Trailer.";
                                                    }

                                                    RESETFLAG = false;
                                                    if (_SurveyQuestions.Count == 1)
                                                    {
                                                        btnWzNext.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                                        stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                                                        stkpnlOpenPage.Visibility = Visibility.Visible;
                                                    }
                                                }
                                                else if (strProcessingKey == "0")
                                                {
                                                    strTlrsetupResponse = strProcessingKey;
                                                    thisToggleButton.SetSelectedRadioButton("NO");
                                                    thisToggleButton.YES.IsEnabled = false;
                                                    thisToggleButton.NO.IsEnabled = false;
                                                    thisToggleButton.RESET.IsEnabled = true;
                                                    if (strManifestClass == "ROAD")
                                                    {
                                                        tblCheck.Text = "Please Set up the Trailer and Press Reset Button.";
                                                        tblCheck.Foreground = Brushes.Red;
                                                    }
                                                    else if (strManifestClass == "CITY")
                                                    {
                                                        tblCheck.Text = "City Trailer in Invalid Status. Please Correct and Press Reset Button.";
                                                        tblCheck.Foreground = Brushes.Red;
                                                    }
                                                    RESETFLAG = true;
                                                }
                                                else if (strProcessingKey == "2")
                                                {
                                                    strTlrsetupResponse = strProcessingKey;

                                                    thisToggleButton.SetSelectedRadioButton("NO");
                                                    thisToggleButton.YES.IsEnabled = false;
                                                    thisToggleButton.NO.IsEnabled = false;
                                                    thisToggleButton.RESET.IsEnabled = true;
                                                    if (strManifestClass == "ROAD")
                                                    {
                                                        tblCheck.Text = "Door Destination " + destinationfacility.TrimStart(new char[] { '0' })
                                                            + " Mismatch with Setup Destination " + tlrSetup;
                                                        tblCheck.Foreground = Brushes.Red;
                                                    }
                                                    else if (strManifestClass == "CITY")
                                                    {
                                                        tblCheck.Text = "City Trailer in Invalid Status. Please Correct and Press Reset Button.";
                                                        tblCheck.Foreground = Brushes.Red;
                                                    }
                                                    RESETFLAG = true;
                                                }
                                                else if (strProcessingKey == "E")
                                                {
                                                    strTlrsetupResponse = strProcessingKey;

                                                    thisToggleButton.SetSelectedRadioButton("NO");
                                                    thisToggleButton.YES.IsEnabled = false;
                                                    thisToggleButton.NO.IsEnabled = false;
                                                    thisToggleButton.RESET.IsEnabled = true;

                                                    if (strManifestClass == "ROAD")
                                                    {
                                                        tblCheck.Text = "Setup Unsuccessful. Use Central Dispatch To Create Setup.";
                                                        tblCheck.Foreground = Brushes.Red;
                                                    }
                                                    RESETFLAG = true;

                                                }
                                            }
                                            else if (strProcessingKey == "0")
                                            {
                                                LTLCOMMERROR = true;
                                                if (strManifestClass == "ROAD")
                                                {
                                                    tblCheck.Text = "Cannot Confirm Trailer Setup. Press YES or NO to continue Survey.";
                                                    tblCheck.Foreground = Brushes.Red;
                                                }

                                                if (strManifestClass == "CITY")
                                                {
                                                    tblCheck.Text = "Cannot contact Remote System to validate City Trailer Status.";
                                                    tblCheck.Foreground = Brushes.Red;
                                                }
                                            }
                                            else
                                            {
                                                // Any other failed outcome also switches to manual
                                                // answering, without a message.
                                                LTLCOMMERROR = true;
                                            }
                                        }
                                        else if (ManifestID != 0)
                                        {
                                            btnWzNext.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                            stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                                            stkpnlOpenPage.Visibility = Visibility.Visible;
                                            strTlrsetupResponse = "1";
                                        }
                                    }
                                    else if (strManifestClass == "STORE")
                                    {
                                        btnWzNext.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                        stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                                        stkpnlOpenPage.Visibility = Visibility.Visible;
                                        strTlrsetupResponse = "1";
                                    }
                                    else
                                    {
                                        thisToggleButton.CheckState = null;
                                    }
                                }
                                else
                                {
                                    // An answered status question is locked to YES unless a reset
                                    // is pending. In that case the stored answer, normally NO, is
                                    // shown again.
                                    if ((thisToggleButton.QuestionText.Trim() == "Trailer Setup Complete") || (thisToggleButton.QuestionText.Trim() == "Trailer Status Verified"))
                                    {
                                        if (!RESETFLAG)
                                        {
                                            thisToggleButton.SetSelectedRadioButton("YES");
                                            thisToggleButton.YES.IsEnabled = false;
                                            thisToggleButton.NO.IsEnabled = false;
                                            thisToggleButton.RESET.IsEnabled = false;
                                        }
                                        else
                                        {
                                            thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                                        }
                                    }
                                    else
                                    {
                                        thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                                    }
                                }
                                stkpnlCheck.Children.Add(thisToggleButton);
                                break;

                            case "RB03":
                            case "RB05":
                                MobileSupervisor.View.Controls.RateList thisRateControl = new MobileSupervisor.View.Controls.RateList()
                                {
                                    RadioButtonValues = asc.ResultValues,
                                    QuestionText = question.Question,
                                    Tag = question
                                };
                                thisRateControl.OptionChanged += new MobileSupervisor.View.Controls.RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                                thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                                stkpnlCheck.Children.Add(thisRateControl);
                                break;
                        }
                    }
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException)
            {
                // After a data-layer exception the communication flag is set and the page is drawn
                // again. The gate at the status question now blocks the remote call, so the second
                // pass does not fail the same way again.
                LTLCOMMERROR = true;
                if (strManifestClass == "ROAD")
                {
                    tblCheck.Text = "Cannot contact Remote System to Confirm Trailer Setup.";
                    tblCheck.Foreground = Brushes.Red;
                }
                if (strManifestClass == "CITY")
                {
                    tblCheck.Text = "Cannot contact Remote System to validate City Trailer Status.";
                    tblCheck.Foreground = Brushes.Red;
                }
                LoadCheckItemQuestions();



            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:LoadCheckItemQuestions Errormessage: " + ex.Message;
                MsgBox(strMessage,
                                    "MobileSupervisor", false, false);

            }
        }

        /// <summary>
        /// Draws the current rate page the same way as the check page, but with no remote check,
        /// and adds controls to stkpnlRate.
        /// </summary>
        private void LoadRateItemQuestions()
        {
            stkpnlRate.Children.Clear();
            if (_rateQuestions == null || _rateQuestions.Count == 0)
                return;
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                return;

            // A negative ratePageIndex makes Skip count below zero, and Skip then starts at the
            // first question. btnWzBack can leave the index at -1.
            foreach (MobileSupervisor.View.Utility.SurveyActionQuestions question in
                _rateQuestions.Skip(maxShowRecord * ratePageIndex).Take(maxShowRecord).ToList())
            {
                MobileSupervisor.View.Utility.SurveyActionControls asc =
                    _SurveyActionControls.FirstOrDefault(p =>
                        p.ControlType == question.ControlType && p.CategoryType == question.CategoryType
                        );
                if (asc != null)
                {
                    // Trimmed here, so a padded type code still matches a case label on the rate
                    // page.
                    switch (question.ControlType.Trim())
                    {
                        case "BOLYN":
                            MobileSupervisor.View.Controls.UCToogleButton thisToggleButton = new MobileSupervisor.View.Controls.UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = asc.ResultValues,
                                Tag = question
                            };
                            thisToggleButton.ResetButtonClick += new MobileSupervisor.View.Controls.UCToogleButton.ButtonClickEventHandler(thisToggleButton_ResetButtonClick);
                            thisToggleButton.OptionChanged += new MobileSupervisor.View.Controls.UCToogleButton.OptionChangedEventHandler(thisToggleButton_OptionChanged);
                            if (string.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisToggleButton.CheckState = null;
                            }
                            else
                            {
                                thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                            }
                            stkpnlRate.Children.Add(thisToggleButton);
                            break;

                        case "RB05":
                        case "RB03":
                            MobileSupervisor.View.Controls.RateList thisRateControl = new MobileSupervisor.View.Controls.RateList
                            {
                                RadioButtonValues = asc.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl.OptionChanged += new MobileSupervisor.View.Controls.RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlRate.Children.Add(thisRateControl);
                            break;
                    }
                }
            }
        }
        #endregion LoadItemQuestions


        #region LoadQuestions
        /// <summary>
        /// Pages through all survey questions by currentPageIndex into the check panel, with no
        /// category split and no trailer check.
        /// </summary>
        private void LoadQuestions_back()
        {
            stkpnlCheck.Children.Clear();
            if (_SurveyQuestions == null || _SurveyQuestions.Count == 0)
                return;
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                return;

            foreach (MobileSupervisor.View.Utility.SurveyActionQuestions question in
                _SurveyQuestions.Skip(maxShowRecord * currentPageIndex).Take(maxShowRecord).ToList())
            {
                MobileSupervisor.View.Utility.SurveyActionControls asc =
                    _SurveyActionControls.FirstOrDefault(p =>
                        p.ControlType == question.ControlType && p.CategoryType == question.CategoryType
                        );
                if (asc != null)
                {
                    switch (question.ControlType)
                    {
                        case "BOLYN":
                            MobileSupervisor.View.Controls.UCToogleButton thisToggleButton = new MobileSupervisor.View.Controls.UCToogleButton()
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = asc.ResultValues,
                                Tag = question
                            };
                            thisToggleButton.ResetButtonClick += new MobileSupervisor.View.Controls.UCToogleButton.ButtonClickEventHandler(thisToggleButton_ResetButtonClick);
                            thisToggleButton.OptionChanged += new MobileSupervisor.View.Controls.UCToogleButton.OptionChangedEventHandler(thisToggleButton_OptionChanged);
                            if (string.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisToggleButton.CheckState = null;
                            }
                            else
                            {
                                thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                            }
                            stkpnlCheck.Children.Add(thisToggleButton);
                            break;

                        case "RB05":
                        case "RB03":
                            MobileSupervisor.View.Controls.RateList thisRateControl = new MobileSupervisor.View.Controls.RateList()
                            {
                                RadioButtonValues = asc.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl.OptionChanged += new MobileSupervisor.View.Controls.RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(thisRateControl);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the open-page summary only while that page is visible: how many check and rate
        /// answers were kept, and the seal text.
        /// </summary>
        private void LoadValuesOpenTab()
        {
            if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                tblChkItems.Text = FinalCheckAnswerList.Count.ToString();
                tblRateItems.Text = FinalRateAnswerList.Count.ToString();
                tblSealNUmber.Text = txtVarifyNumber.Text;
            }
        }
        #endregion

        #region PageNavigation
        /// <summary>
        /// Sets the progress bar by step. A check page gives 0 to 25%, the seal page gives 25%, and
        /// a rate page gives 50 to 75%. For example, 5 rate questions at ratePageIndex 1 give
        /// 1×2×25/5 + 50 = 60%. Integer division truncates. At 0% the bar keeps its previous width.
        /// </summary>
        private void CaluculatePercentage()
        {
            int percentageIncr = 0;
            if (!isLastPage)
            {
                if (stkPnlSurveyPage.Visibility == Visibility.Visible)
                {
                    if (FinalCheckAnswerList.Count > 0)
                    {
                        // Check progress is added only after some check answer is kept. Six check
                        // questions at checkPageIndex 2 give 2×2×25/6 = 16%.
                        percentageIncr += checkPageIndex * maxShowRecord * 25 / _checkQuestions.Count;
                    }
                }
                else if (stkpnlSealPage.Visibility == Visibility.Visible)
                {
                    percentageIncr += 25;
                }
                else if (stkPnlRatePage.Visibility == Visibility.Visible)
                {
                    percentageIncr += (_rateQuestions.Count > 0 ? ratePageIndex * maxShowRecord * 25 / _rateQuestions.Count : 0) + 50;
                }

                tblPercentage.Text = percentageIncr + " % ";
                if (percentageIncr > 0)
                    brdStatus.Width = (brdStatusConatainer.ActualWidth * percentageIncr / 100);
            }
            else
            {
                percentageIncr = 100;
                tblPercentage.Text = percentageIncr + " % ";
                brdStatus.Width = (brdStatusConatainer.ActualWidth);
            }
        }
        #endregion

        #region NextBackButtonEvents
        /// <summary>
        /// Selects the step radio button that matches the visible panel. Reaching the seal step
        /// also resets the seal fields to None through CheckDefaultSeal, so a seal typed earlier is
        /// lost when the user comes back to that step.
        /// </summary>
        private void CheckedRadioButton()
        {
            if (stkPnlSurveyPage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = true;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = true;
                rbtnOpen.IsChecked = false;
                CheckDefaultSeal();
            }
            else if (stkPnlRatePage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = true;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
            }
            else if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = true;
            }
        }
        /// <summary>
        /// Stores the chosen radio button's Content as the answer, so answers are the button
        /// labels, for example "No". It then clears the red highlight and the check message for
        /// answered required toggles. This is skipped while RESETFLAG is set, so the reset
        /// instruction stays on screen.
        /// </summary>
        private void thisToggleButton_OptionChanged(MobileSupervisor.View.Controls.UCToogleButton sender, System.Windows.Controls.RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            foreach (var ctrl in stkpnlCheck.Children)
            {
                if (!(ctrl is MobileSupervisor.View.Controls.UCToogleButton))
                    continue;
                if (!string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                {
                    if (((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).IsRequired == "Y")
                        if (!RESETFLAG)
                        {
                            (ctrl as MobileSupervisor.View.Controls.UCToogleButton).txtDisplaytext.Foreground = Brushes.Black;
                            tblCheck.Text = "";
                            tblCheck.Foreground = Brushes.Black;
                        }
                }

            }
        }

        /// <summary>
        /// Clears the control. While a reset is pending, the check page is drawn again, which
        /// repeats the remote status check if the status question has no stored answer and the gate
        /// conditions still hold.
        /// </summary>
        private void thisToggleButton_ResetButtonClick(MobileSupervisor.View.Controls.UCToogleButton thisControl, object sender)
        {
            thisControl.ResetValue();
            if (RESETFLAG)
            {
                LoadCheckItemQuestions();
            }
        }
        /// <summary>
        /// Same as the toggle handler for rate lists on the rate page. There is no RESETFLAG
        /// condition here.
        /// </summary>
        private void thisRateControl_OptionChanged(MobileSupervisor.View.Controls.RateList sender, System.Windows.Controls.RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            foreach (var ctrl in stkpnlRate.Children)
            {
                if (!(ctrl is MobileSupervisor.View.Controls.RateList))
                    continue;
                if (!string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                {
                    if (((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).IsRequired == "Y")
                    {
                        (ctrl as MobileSupervisor.View.Controls.RateList).txtDisName.Foreground = Brushes.Black;
                        tblRate.Text = "";
                        tblRate.Foreground = Brushes.Black;
                    }
                }

            }
        }

        /// <summary>
        /// Moves back one step. From the open page it goes to the seal page when the survey is not
        /// required or the trailer is a flip, and otherwise to the last rate page. A rate page
        /// steps back through its pages to the seal page. The seal page goes back to the last check
        /// page. A check page steps back one page.
        /// </summary>
        private void btnWzBack_Click(object sender, RoutedEventArgs e)
        {
            btnWzNext.Visibility = Visibility.Visible;
            if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                if (surveyRequiredAtFacility == "N")
                {
                    stkpnlOpenPage.Visibility = Visibility.Collapsed;
                    rbtnSeal.Visibility = Visibility.Visible;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    rbtnSeal.IsChecked = true;
                    rbtnSeal.IsEnabled = true;
                    btnWzNext.Content = "Next";
                    CheckDefaultSeal();
                }
                else if (strIsFlip == "Y")
                {
                    stkpnlOpenPage.Visibility = Visibility.Collapsed;
                    rbtnSeal.Visibility = Visibility.Visible;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    rbtnSeal.IsChecked = true;
                    rbtnSeal.IsEnabled = true;
                    btnWzNext.Content = "Next";
                }

                else
                {
                    stkpnlOpenPage.Visibility = Visibility.Collapsed;

                    // The last rate page index is (count − 1) / 2 in integer division. Five
                    // questions give 2, and an empty list gives 0 because −1 / 2 truncates to 0.
                    ratePageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord)));

                    stkPnlRatePage.Visibility = Visibility.Visible;
                    LoadRateItemQuestions();
                    CheckedRadioButton();

                }
            }
            else if (stkPnlRatePage.Visibility == System.Windows.Visibility.Visible)
            {
                // At rate page 0 the seal page is shown. The decrement and reload still run, and
                // CheckedRadioButton then sees the seal page and resets the seal fields.
                if ((ratePageIndex == 0) || (ratePageIndex < 0))
                {
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                }
                ratePageIndex--;
                LoadRateItemQuestions();
                CheckedRadioButton();
            }
            else if (stkpnlSealPage.Visibility == System.Windows.Visibility.Visible)
            {
                // A STORE trailer has no check page before the seal, so Back stays put.
                if (strManifestClass == "STORE")
                {
                    return;
                }
                // A trailer whose setup is confirmed and whose survey is the single status
                // question has nothing to return to.
                if ((strTlrsetupResponse == "1") || (strTlrsetupResponse == "A"))
                {
                    if (_SurveyQuestions.Count == 1)
                    {
                        return;
                    }
                }
                if (surveyRequiredAtFacility == "N")
                {
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    rbtnCheck.IsChecked = true;
                    stkpnlCheck.Visibility = Visibility.Visible;
                }
                else if (strIsFlip == "Y")
                {
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    rbtnCheck.IsChecked = true;
                    stkpnlCheck.Visibility = Visibility.Visible;
                }
                else
                {
                    stkpnlSealPage.Visibility = Visibility.Collapsed;

                    // Same last-page formula as the rate step, so Back lands on the final check
                    // page.
                    checkPageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord)));

                    stkPnlSurveyPage.Visibility = Visibility.Visible;
                    LoadCheckItemQuestions();
                    CheckedRadioButton();

                }
            }
            else
            {
                /*  On the first check page the back button does nothing  */
                if (checkPageIndex == 0)
                    return;

                checkPageIndex--;

                LoadCheckItemQuestions();
            }
        }

        /// <summary>
        /// Moves forward one step after collecting the visible answers. Each branch checks its own
        /// conditions and returns early to keep the user on the current page.
        /// </summary>
        private void btnWzNext_Click(object sender, RoutedEventArgs e)
        {
            bool flag = false;
            bool lastflag = false;
            GetAnswers();
            btnWzNext.Content = "Next";

            // After a communication failure, the road or city status question must be answered,
            // and it must not be "No". The comparison is against the radio label text, so it is
            // case-sensitive.
            if (LTLCOMMERROR)
            {
                foreach (var ctrl in stkpnlCheck.Children)
                {
                    if (!(ctrl is MobileSupervisor.View.Controls.UCToogleButton))
                        continue;
                    if (((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionCode.TrimEnd() == "TLR-STS-ROAD"
                        || ((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionCode.TrimEnd() == "TLR-STS-CITY")
                    {
                        if (string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                        {
                            tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                            tblCheck.Foreground = Brushes.Red;
                            return;
                        }
                        else
                            if (((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue == "No")
                        {
                            tblCheck.Text = "Cannot Continue Open Without Setup.";
                            tblCheck.Foreground = Brushes.Red;
                            return;
                        }
                    }
                }
            }
            // Without a survey, keys 0, 2 and E hold the user on the check page. Any other value,
            // including no value, jumps to the open page.
            if (surveyRequiredAtFacility == "N")
            {
                if ((strTlrsetupResponse == "0") ||
                    (strTlrsetupResponse == "2") ||
                    (strTlrsetupResponse == "E"))
                {
                    return;
                }
                else
                {
                    stkpnlCheck.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    rbtnOpen.IsChecked = true;
                    tblCheck.Text = "";
                    tblCheck.Foreground = Brushes.Black;
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                }
            }
            // For a flip, a stored key of 1, 2, A or E stops here. Key 0 or no key moves to the
            // open page.
            if (strIsFlip == "Y")
            {
                if ((strTlrsetupResponse == "1") ||
                    (strTlrsetupResponse == "2") ||
                    (strTlrsetupResponse == "A") ||
                    (strTlrsetupResponse == "E"))
                {
                    return;
                }
                else
                {
                    stkpnlCheck.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    rbtnOpen.IsChecked = true;
                    tblCheck.Text = "";
                    tblCheck.Foreground = Brushes.Black;
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                }
            }
            // The open page is the last step, so Next is hidden and the summary is refreshed.
            if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                btnWzNext.Content = "";
                btnWzNext.Visibility = Visibility.Hidden;
                LoadValuesOpenTab();
            }
            else if (stkPnlRatePage.Visibility == System.Windows.Visibility.Visible)
            {
                // Only the last rate page checks for missing required answers. Each missing row is
                // marked red, and the user stays on the page if any row is missing.
                if (ratePageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord))))
                {
                    foreach (var ctrl in stkpnlRate.Children)
                    {
                        if (!(ctrl is MobileSupervisor.View.Controls.RateList))
                            continue;
                        if (string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                        {
                            if (((ctrl as MobileSupervisor.View.Controls.RateList).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblRate.Text = "You have not provided a response for the row(s) highlighted below";
                                tblRate.Foreground = Brushes.Red;
                                (ctrl as MobileSupervisor.View.Controls.RateList).txtDisName.Foreground = Brushes.Red;
                                flag = true;
                            }
                        }
                    }
                    if (flag)
                        return;

                    stkpnlOpenPage.Visibility = Visibility.Visible;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    LoadValuesOpenTab();
                    btnWzNext.Content = "";
                    btnWzNext.Visibility = Visibility.Hidden;
                    // Marks the end so CaluculatePercentage shows 100%.
                    isLastPage = true;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    flag = false;
                }
                else
                {
                    ratePageIndex++;
                    LoadRateItemQuestions();
                    CaluculatePercentage();
                }
            }
            else if (stkpnlSealPage.Visibility == System.Windows.Visibility.Visible)
            {
                // The rate step always starts again from its first page after the seal step.
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                ratePageIndex = 0;
                LoadRateItemQuestions();
                stkPnlRatePage.Visibility = Visibility.Visible;
                CheckedRadioButton();
                CaluculatePercentage();

            }
            else
            {

                // Only the last check page checks required toggles. Required rate lists placed on
                // the check page are not checked here.
                if (checkPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord))))
                {
                    foreach (var ctrl in stkpnlCheck.Children)
                    {
                        if (!(ctrl is MobileSupervisor.View.Controls.UCToogleButton))
                            continue;
                        if (string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                        {
                            if (((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                                tblCheck.Foreground = Brushes.Red;
                                (ctrl as MobileSupervisor.View.Controls.UCToogleButton).txtDisplaytext.Foreground = Brushes.Red;
                                flag = true;
                            }
                        }

                    }
                    if (flag)
                        return;
                    tblCheck.Text = "";
                    tblCheck.Foreground = Brushes.Black;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    // When the facility requires the survey, the rate page comes next. Otherwise
                    // control goes on to the setup checks below.
                    if (surveyRequiredAtFacility == "Y")
                    {
                        stkPnlRatePage.Visibility = Visibility.Visible;
                        CheckedRadioButton();
                        CaluculatePercentage();
                        flag = false;
                        return;
                    }
                }
                // With no manifest and a pending reset, moving on is blocked and the road or city
                // instruction is shown.
                if ((ManifestID == 0) && (RESETFLAG))
                {
                    if (strManifestClass == "ROAD")
                    {
                        tblCheck.Text = "Trailer Setup InComplete in LTL. Please Set up Trailer and Press RESET button.";
                        tblCheck.Foreground = Brushes.Red;
                    }
                    else if (strManifestClass == "CITY")
                    {
                        tblCheck.Text = "City Trailer Status not validated in LTL. Please correct and Press RESET button.";
                        tblCheck.Foreground = Brushes.Red;
                    }
                    flag = true;
                }
                // With no manifest and a communication failure, an answered status question shows
                // a warning. Pressing OK clears the block, including one set by the reset check
                // just above. A required question left unanswered is marked red instead.
                if ((ManifestID == 0) && (LTLCOMMERROR))
                {
                    foreach (var ctrl in stkpnlCheck.Children)
                    {
                        if (!(ctrl is MobileSupervisor.View.Controls.UCToogleButton))
                            continue;
                        if (!string.IsNullOrEmpty(((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).AnswerValue))
                        {
                            if (((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionCode.TrimEnd() == "TLR-STS-ROAD"
                                || ((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).QuestionCode.TrimEnd() == "TLR-STS-CITY")
                            {
                                if (strManifestClass == "ROAD")
                                {
                                    lastflag = MsgBox("Cannot contact Remote System to Confirm Trailer Setup." + System.Environment.NewLine + "Warning: Manifest create will fail if setup is not completed before Manifest is processed. Press OK for Survey to Continue", "MobileSupervisor", false, false);
                                }
                                else if (strManifestClass == "CITY")
                                {
                                    lastflag = MsgBox("Cannot contact Remote System to Confirm City Trailer Status." + System.Environment.NewLine + "Warning: Manifest create will fail if Trailer status is not MTY. Press OK for Survey to Continue.", "MobileSupervisor", false, false);
                                }
                                if (lastflag)
                                {
                                    flag = false;
                                }
                            }
                        }
                        else
                        {
                            if (((ctrl as MobileSupervisor.View.Controls.UCToogleButton).Tag as MobileSupervisor.View.Utility.SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                                tblCheck.Foreground = Brushes.Red;
                                (ctrl as MobileSupervisor.View.Controls.UCToogleButton).txtDisplaytext.Foreground = Brushes.Red;
                                flag = true;
                            }
                        }
                    }
                }

                if (flag)
                    return;
                /* If it is flip the trailer the Trailer setup logic should not be processed. Above condition is for road trailer. */
                if (strIsFlip == "Y")
                {
                    if ((strTlrsetupResponse == "0") ||
                        (strTlrsetupResponse == null))
                        return;
                }
                // Advancing the check page redraws it and may run the remote status check again
                // for the next page's questions.
                checkPageIndex++;
                LoadCheckItemQuestions();
                CaluculatePercentage();
            }
        }
        #endregion

        #region Open Trailer action
        /// <summary>
        /// After a YES confirmation, builds the answer XML from the two answer dictionaries and
        /// sends the open request. Success returns no table with indicator "N" and goes to the
        /// frame page. Any other result shows the message for row 0's CODE.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt = null;
            string strErrMsg = "";
            string ProcessingKey = string.Empty;
            int RecordCount = 0;

            if (MsgBox("Are you sure you want to Open the Load Trailer?",
                                "MobileSupervisor", true, true))
            {
                try
                {
                    // The wait cursor covers only building the XML and the service call, not the
                    // result dialogs.
                    using (new MobileSupervisor.View.Utility.WaitCursor())
                    {
                        MobileSupervisor.View.Utility.Utility util = new MobileSupervisor.View.Utility.Utility();
                        string strXML = util.CreateXMLFile(FinalCheckAnswerList, FinalRateAnswerList);
                        // A blank seal or "0000" is sent as "NONE" with reason OSC-NONE. The text
                        // is written back to the box, so the screen shows what was sent.
                        if ((txtVarifyNumber.Text == string.Empty) || (txtVarifyNumber.Text == "0000"))
                        {
                            txtVarifyNumber.Text = "NONE";
                            txtsealreascode.Text = "OSC-NONE";
                        }

                        // ManifestTransationID stays 0 unless the manifest was saved first. The
                        // location timestamp lets the server detect a door change, which comes
                        // back as FMA0002.
                        dt = surveryPresenter.ChangeTrailerActivity(ref strErrMsg,
                                                                    "MS-OPN-LOD-TLR",
                                                                    _locationid,
                                                                    txtVarifyNumber.Text,
                                                                    txtsealreascode.Text,
                                                                    ManifestID,
                                                                    _LocationUpdatedTimestamp,
                                                                    strXML,
                                                                    ManifestTransationID,
                                                                    "N", "N",
                                                                    ref RecordCount,
                                                                    ref ProcessingKey,
                                                                    "N", "N","N", "N"
                                                                    );



                    }
                    if (dt == null && strErrMsg == "N")
                    {
                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));

                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0002")
                    {
                        // FMA0002 and FMA0177 use fixed texts. The other known codes use the
                        // stored error descriptions.
                        MsgBox("Cannot Open. Status of Door has Changed after starting your Open.",
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0008")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0026")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0054")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(),
                                                     "MobileSupervisor", false, false);

                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0177")
                    {
                        MsgBox("Cannot Open Trailer in PUD Status. Please send to yard",
                                                     "MobileSupervisor", false, false);

                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(),
                                                         "MobileSupervisor", false, false);
                    }
                }
                //Data Exceptions 
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
                {
                    if (Dex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                    "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(Dex.Errormessage.ToString(),
                                                     "MobileSupervisor", false, false);
                    }

                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
                {
                    MsgBox(Sex.Errormessage.ToString(),
                                                     "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnOpen_Click Errormessage: " + ex.Message;

                    MsgBox(strErrMsg,
                                    "MobileSupervisor", false, false);
                }
            }//End Question
        }
        #endregion
        #region RadioButtonChecked
        /// <summary>
        /// Shows the freight panel and hides the survey area.
        /// </summary>
        private void rdbtnFright_Checked(object sender, RoutedEventArgs e)
        {
            stkPnlsurveyMain.Visibility = Visibility.Collapsed;
            stkPnlFreight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Resets the wizard to the check step and fetches questions and controls again each time
        /// the survey tab is chosen. It splits the questions into check and rate lists and draws
        /// the first check page, except for STORE trailers. Flip trailers, or facilities without a
        /// survey, lose the rate step.
        /// </summary>
        private void rbtnSurvey_Checked(object sender, RoutedEventArgs e)
        {
            string strMessage = string.Empty;
            try
            {
                stkPnlFreight.Visibility = System.Windows.Visibility.Collapsed;

                stkpnlSealPage.Visibility = System.Windows.Visibility.Collapsed;
                stkpnlOpenPage.Visibility = System.Windows.Visibility.Collapsed;
                stkPnlRatePage.Visibility = System.Windows.Visibility.Collapsed;
                btnWzNext.Visibility = Visibility.Visible;
                btnWzNext.Content = "Next";
                stkPnlsurveyMain.Visibility = System.Windows.Visibility.Visible;
                GetQuestions();
                GetSurveyActionControls();
                // If the fetch failed, _SurveyQuestions keeps the previous list and the check and
                // rate lists stay as they were.
                if (_SurveyQuestions != null)
                {
                    _checkQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Check).ToList();
                    _rateQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Rate).ToList();
                }

                if (strManifestClass != "STORE")
                {
                    LoadCheckItemQuestions();
                }

                // The rate panel is still filled while hidden, so GetAnswers can read its controls
                // when Next is pressed.
                if (strIsFlip == "Y" || surveyRequiredAtFacility == "N")
                {
                    rbtnRate.IsEnabled = false;
                    rbtnRate.Visibility = Visibility.Collapsed;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    LoadRateItemQuestions();
                    CheckedRadioButton();
                }
                else
                {
                    LoadRateItemQuestions();
                    CheckedRadioButton();
                }
            }
            catch (Exception ex)
            {
                strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnOpen_Click Errormessage: " + ex.Message;
                MsgBox(strMessage,
                                    "MobileSupervisor", false, false);
            }

        }
        #endregion
        #region Seal option
        /// <summary>
        /// Presets the seal step to None with reason OSC-NONE and locks the entry box and keypad.
        /// Checking rbtnNone applies the same values through its own handler.
        /// </summary>
        private void CheckDefaultSeal()
        {
            txtVarifyNumber.Text = "None";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-NONE";

            btnOpenKeyPad.IsEnabled = false;
            rbtnNone.IsChecked = true;
        }
        #endregion

        #region Manifest header

        #region Binding
        /// <summary>
        /// Shows the manifest grid with the filter buttons, resets paging and binds the first page.
        /// The manifest panel is visible only while rbtnManifest is checked.
        /// </summary>
        private void rdbtnRightPnl_Checked(object sender, RoutedEventArgs e)
        {
            brdPaging.Visibility = Visibility.Visible;

            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            stkPnlManifest.Visibility = (rbtnManifest.IsChecked.Value == true) ? Visibility.Visible : Visibility.Hidden;
            StkpnlOpenload.Visibility = Visibility.Collapsed;
            stkPnlAttract.Visibility = Visibility.Collapsed;
            stkPnlBlock.Visibility = Visibility.Collapsed;
            UnBlock_btn.Visibility = Visibility.Collapsed;
            Block_btn.Visibility = Visibility.Collapsed;
            button1.Visibility = Visibility.Visible;
            button2.Visibility = Visibility.Visible;
            button3.Visibility = Visibility.Visible;
            ResetpageIndex();
            BindManifestData();
        }

        /// <summary>
        /// Shows attracted bills with the Block button. The filter buttons are hidden because they
        /// apply only to manifest bills.
        /// </summary>
        private void rdbtnRightPnlAtt_Checked(object sender, RoutedEventArgs e)
        {
            brdPaging.Visibility = Visibility.Visible;

            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            StkpnlOpenload.Visibility = Visibility.Collapsed;
            stkPnlAttract.Visibility = Visibility.Visible;
            stkPnlManifest.Visibility = Visibility.Collapsed;
            stkPnlBlock.Visibility = Visibility.Collapsed;
            UnBlock_btn.Visibility = Visibility.Collapsed;
            Block_btn.Visibility = Visibility.Visible;
            button1.Visibility = Visibility.Hidden;
            button2.Visibility = Visibility.Hidden;
            button3.Visibility = Visibility.Hidden;
            ResetpageIndex();
            BindAttractData();
        }

        /// <summary>
        /// Shows blocked bills with the UnBlock button, starting again from page 1.
        /// </summary>
        private void rdbtnRightPnlBlk_Checked(object sender, RoutedEventArgs e)
        {
            brdPaging.Visibility = Visibility.Visible;

            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            StkpnlOpenload.Visibility = Visibility.Collapsed;
            stkPnlBlock.Visibility = Visibility.Visible;
            stkPnlManifest.Visibility = Visibility.Collapsed;
            stkPnlAttract.Visibility = Visibility.Collapsed;
            Block_btn.Visibility = Visibility.Collapsed;
            UnBlock_btn.Visibility = Visibility.Visible;
            button1.Visibility = Visibility.Hidden;
            button2.Visibility = Visibility.Hidden;
            button3.Visibility = Visibility.Hidden;
            ResetpageIndex();
            BindBlockData();
        }
        #region Block and UnBlock Functionality
        /// <summary>
        /// Needs exactly one selected attracted bill. After a YES, its BILLID is converted to int
        /// and blocked against the door definition. On success the view switches to the blocked
        /// list and rebinds it from page 1.
        /// </summary>
        private void Block_btn_Click(object sender, RoutedEventArgs e)
        {
            string strErrMsg = string.Empty;
            if (dgAttract.SelectedItems.Count == 1)
            {
                if (MsgBox("Are you sure you want to Block the Bill",
                                "MobileSupervisor", true, true))
                {
                    try
                    {
                        DataRowView selectedRow = ((DataRowView)dgAttract.SelectedItems[0]);
                        strBillID = selectedRow["BILLID"] != null ? selectedRow["BILLID"].ToString() : "";
                        string strMessageIndicator = string.Empty;
                        dtBlockbill = billPresenter.BlockBillFromDefinition(ref strMessageIndicator, Convert.ToInt32(strBillID), Convert.ToInt32(_atdoordefinitionid));

                        if (dtBlockbill == null && strMessageIndicator == "N")
                        {
                            rdbtnBlock.IsChecked = true;
                            ResetpageIndex();
                            BindBlockData();
                        }
                        else if (dtBlockbill.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                         "MobileSupervisor", false, false);
                        }
                        else if (dtBlockbill.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                         "MobileSupervisor", false, false);
                        }
                        else if (dtBlockbill.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(),
                                                         "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtBlockbill.Rows[0]["HELPMESSAGE"].ToString(),
                                                             "MobileSupervisor", false, false);
                        }
                    }
                    //Data Exceptions 
                    catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
                    {
                        if (Dex.Errormessage.Contains("communication error"))
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                        "DataLayerCustomException", false, false);
                        }
                        else
                        {
                            MsgBox(Dex.Errormessage.ToString(),
                                                         "MobileSupervisor", false, false);
                        }

                    }
                    catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
                    {
                        MsgBox(Sex.Errormessage.ToString(),
                                                         "MobileSupervisor", false, false);
                    }
                    catch (Exception ex)
                    {
                        strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                                    " MethodName:BindAttractData Errormessage: " + ex.Message;

                        MsgBox(strErrMsg,
                                        "MobileSupervisor", false, false);
                    }
                }
            }
            else
            {
                MsgBox("Please Select the Bill to Block",
                                "MobileSupervisor", false, false);
            }
        }
        

        /// <summary>
        /// Needs exactly one selected blocked bill. The grid shows hyphenated numbers, so the dash
        /// at index 3 is removed before the call: "024-1568101" becomes "0241568101". On success
        /// the view returns to the attracted list.
        /// </summary>
        private void UnBlock_btn_Click(object sender, RoutedEventArgs e)
        {
            string strErrMsg = string.Empty;
            if (dgBlock.SelectedItems.Count == 1)
            {
                if (MsgBox("Are you sure you want to UnBlock the Bill",
                                "MobileSupervisor", true, true))
                {
                    try
                    {
                        string strMessageIndicator = string.Empty;
                        DataRowView selectedRow = ((DataRowView)dgBlock.SelectedItems[0]);
                        // Remove(3, 1) assumes the formatted number has a dash at index 3, as
                        // written by GetBlockDataTable.
                        strBillNumber = selectedRow["BILLNUMBER"] != null ? selectedRow["BILLNUMBER"].ToString().Trim().Remove(3,1) : "";
                        //Code for UnBlock the Bill
                        dtUnblockbill = billPresenter.UnBlockBillFromDefinition(ref strMessageIndicator, Convert.ToInt32(_atdoordefinitionid), strBillNumber);
                        if ((dtUnblockbill == null) && (strMessageIndicator == "N"))
                        {
                            rdbtnAttract.IsChecked = true;
                            ResetpageIndex();
                            BindAttractData();
                        }
                        else if (dtUnblockbill.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                         "MobileSupervisor", false, false);
                        }
                        else if (dtUnblockbill.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                         "MobileSupervisor", false, false);
                        }
                        else if (dtUnblockbill.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(),
                                                         "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtUnblockbill.Rows[0]["HELPMESSAGE"].ToString(),
                                                             "MobileSupervisor", false, false);
                        }
                    }
                    //Data Exceptions 
                    catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
                    {
                        if (Dex.Errormessage.Contains("communication error"))
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                        "DataLayerCustomException", false, false);
                        }
                        else
                        {
                            MsgBox(Dex.Errormessage.ToString(),
                                                         "MobileSupervisor", false, false);
                        }

                    }
                    catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
                    {
                        MsgBox(Sex.Errormessage.ToString(),
                                                         "MobileSupervisor", false, false);
                    }
                    catch (Exception ex)
                    {
                        strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                                    " MethodName:BindAttractData Errormessage: " + ex.Message;

                        MsgBox(strErrMsg,
                                        "MobileSupervisor", false, false);
                    }
                }
            }
            else
            {
                MsgBox("Please Select the Bill to UnBlock",
                                "MobileSupervisor", false, false);
            }
        }
        #endregion End Block and UnBlock
        #endregion Binding


        #endregion Manifest header
        /// <summary>
        /// Re-entering the check or rate step shows the Next label again.
        /// </summary>
        private void rbtnCheck_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        private void rbtnRate_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        /// <summary>
        /// The open step is the last, so Next is hidden.
        /// </summary>
        private void rbtnOpen_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "";
            btnWzNext.Visibility = Visibility.Hidden;
        }

        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        /// <summary>
        /// Handles the on-screen keypad. Digits are appended, OK shows the Open button when some
        /// text is present, and X removes the last character and hides Open once the text is empty.
        /// For example, "123" followed by X gives "12". The placeholder "Verify Seal Number" is
        /// cleared before the first key.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (txtVarifyNumber.Text == "Verify Seal Number")
                txtVarifyNumber.Clear();
            string strText = ((sender as Border).Child as TextBlock).Text;
            switch (strText)
            {
                case "1":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "2":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "3":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "4":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "5":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "6":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "7":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "8":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "9":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "0":
                    txtVarifyNumber.Text += ((sender as Border).Child as TextBlock).Text;
                    break;
                case "OK":
                    if (txtVarifyNumber.Text.Length > 0)
                        btnOpen.Visibility = Visibility.Visible;
                    break;
                case "X":
                    if (txtVarifyNumber.Text.Length > 0)
                    {
                        txtVarifyNumber.Text = txtVarifyNumber.Text.Remove(txtVarifyNumber.Text.Length - 1);
                        if (txtVarifyNumber.Text.Length < 1)
                            btnOpen.Visibility = Visibility.Collapsed;

                    }
                    break;
            }
        }

        /// <summary>
        /// Marks the enclosing border as selected with a resource style and copies the image's Tag
        /// onto it. The image must sit in a StackPanel inside a Border.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = FindResource("BorderSelectedCompltedItms") as Style;
                (((sender as Image).Parent as StackPanel).Parent as Border).Tag = (sender as Image).Tag;
            }
        }
        /// <summary>
        /// Reverses the selection by putting back the plain item style and again copying the
        /// image's Tag.
        /// </summary>
        private void ImageUnCheck_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = FindResource("BorderDetailItems") as Style;
                (((sender as Image).Parent as StackPanel).Parent as Border).Tag = (sender as Image).Tag;
            }
        }

        #region get Selected item
        /// <summary>
        /// This method gets the selected checkAnswer with Tag Unique.
        /// </summary>
        /// <returns></returns>
        public List<MobileSupervisor.View.Controls.SurveyCheckItem> GetCheckedSelectedItem()
        {
            // Appends the temp items to FinalSurveyCheckItems and returns that list itself. Every
            // call appends the temp items again, so repeated calls leave duplicates.
            List<MobileSupervisor.View.Controls.SurveyCheckItem> ttFinallist = new List<MobileSupervisor.View.Controls.SurveyCheckItem>();
            FinalSurveyCheckItems.ForEach(p =>
            {
                ttFinallist.Add(p);
            });
            foreach (MobileSupervisor.View.Controls.SurveyCheckItem surveyCheckItemTemp in tempFinalSurveyCheckItems)
            {
                FinalSurveyCheckItems.Add(surveyCheckItemTemp);
            }
            return FinalSurveyCheckItems;
        }

        #endregion
        /// <summary>
        /// Reterives the specified element fromn Tree
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            // Depth-first search: each child is tested, then its subtree is searched before the
            // next sibling, and the first match is returned. A leaf or a tree with no match gives
            // null.
            int count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                    return (T)child;
                else
                {
                    T childOfChild = FindFirstElementInVisualTree<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        #region Radio button Events
        /// <summary>
        /// Verify and New both open the entry box and keypad with an empty number and set their own
        /// reason code, OSC-VERIFY or OSC-NEW.
        /// </summary>
        private void rbtnVerify_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.IsEnabled = true;
            txtVarifyNumber.Focus();
            txtVarifyNumber.Text = "";
            txtsealreascode.Text = "OSC-VERIFY";
            btnOpenKeyPad.IsEnabled = true;
        }

        /// <summary>
        /// Lock and None write fixed text, lock the entry and set the reason code. btnOpen_Click
        /// sends that text as the seal number.
        /// </summary>
        private void rbtnLock_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "Lock";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-LOCK";
            btnOpenKeyPad.IsEnabled = false;
        }

        private void rbtnNone_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "None";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-NONE";
            btnOpenKeyPad.IsEnabled = false;
        }

        private void rbtnNew_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.IsEnabled = true;
            txtVarifyNumber.Focus();
            txtVarifyNumber.Text = "";
            txtsealreascode.Text = "OSC-NEW";
            btnOpenKeyPad.IsEnabled = true;
        }

        /// <summary>
        /// Opens the numeric keypad modally. Its callback replaces the whole seal text rather than
        /// appending to it.
        /// </summary>
        private void btnOpenKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad thisKeyPad = new NumericKeyPad();
            thisKeyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateSelaText);
            thisKeyPad.ShowDialog();
        }

        void UpdateSelaText(string text)
        {
            txtVarifyNumber.Text = text;
        }
        #endregion 

        #region NextAndPreviousPageFunctionality
        /// <summary>
        /// Steps one page back. The offset drops by six, or to 0 when it is six or less, so 12
        /// becomes 6 and 6 becomes 0. The checked tab is then rebound.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            string strErrMsg = string.Empty;
            try
            {
                PageIndex -= 1;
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
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message;

                MsgBox(strErrMsg,
                                    "MobileSupervisor", false, false);
            }
        }
        /// <summary>
        /// Steps one page forward. When the next offset would reach the total, the offset becomes
        /// the start of the last page, so a total of 14 gives 14 / 6 × 6 = 12.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            string strErrMsg = string.Empty;
            try
            {
                PageIndex += 1;
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex += PageSize;
                }
                else
                {
                    startIndex = TotalRecords / PageSize * PageSize;
                }
                UpdateStatusAndBind();

            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                if (Dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message;

                MsgBox(strErrMsg,
                                    "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Rebinds whichever right-panel tab is checked, using the current paging fields.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            if (rdbtnAttract.IsChecked == true)
            {
                BindAttractData();

            }
            else if (rdbtnBlock.IsChecked == true)
            {
                BindBlockData();

            }
            else if (rbtnManifest.IsChecked == true)
            {
                BindManifestData();
            }
        }
        #endregion
        #region Binding

        /// <summary>
        /// Copies the fetched page of manifest rows into a fixed-column display table. The column
        /// order matters because GetManifestAnswers reads ItemArray positions 10 to 12. The row
        /// count is a full page, or else the remainder: a total of 14 on page 3 gives 14 − 2×6 = 2
        /// rows.
        /// </summary>
        private DataTable GetManifDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("BILLID");
            table.Columns.Add("BILLNUMBER");
            table.Columns.Add("DESTINATIONDSPNAME");
            table.Columns.Add("LOCATIONDISPLAY");
            table.Columns.Add("FLAGDISPLAY");
            table.Columns.Add("BILLSTATUS");
            table.Columns.Add("TOTALHUSLOADED");
            table.Columns.Add("TOTALPIECESLOADED");
            table.Columns.Add("TOTALWEIGHTLOADED");
            table.Columns.Add("TOTALHUSPENDING");
            table.Columns.Add("ISLEAVEONBOARD");
            table.Columns.Add("ISLOCKED");
            table.Columns.Add("NA");
            table.Columns.Add("RBTEXT");

            TotalRecords = manifestrecCount;
            int lenIterator;
            if (startIndex + PageSize < TotalRecords)
            {
                lenIterator = PageSize;
            }
            else
            {
                lenIterator = TotalRecords - (PageIndex - 1) * PageSize;
            }

            //Restore Previous Question Answers
            RestoreManifestAnswers();

            int TotalRows = 0;
            for (int rcount = 0; rcount < lenIterator; rcount++)
            {
                table.ImportRow(dtManifest.Rows[rcount]);
                // The TOTALPIECESLOADED cell is filled with loaded handling units for filter L and
                // with pending units for " " and "*".
                if (strLoadFilter == "L")
                    table.Rows[TotalRows]["TOTALPIECESLOADED"] = table.Rows[TotalRows]["TOTALHUSLOADED"] != null ? table.Rows[TotalRows]["TOTALHUSLOADED"] : string.Empty;
                else if (strLoadFilter == "*")
                    table.Rows[TotalRows]["TOTALPIECESLOADED"] = table.Rows[TotalRows]["TOTALHUSPENDING"] != null ? table.Rows[TotalRows]["TOTALHUSPENDING"] : string.Empty;
                else if (strLoadFilter == " ")
                    table.Rows[TotalRows]["TOTALPIECESLOADED"] = table.Rows[TotalRows]["TOTALHUSPENDING"] != null ? table.Rows[TotalRows]["TOTALHUSPENDING"] : string.Empty;

                // A bill number gets a dash after its third character, so "0241568101" becomes
                // "024-1568101". A number shorter than three characters makes Substring throw, and
                // the caller's general catch shows it.
                table.Rows[TotalRows]["BILLNUMBER"] = table.Rows[TotalRows]["BILLNUMBER"] != null ? table.Rows[TotalRows]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + table.Rows[TotalRows]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                TotalRows++;
            }
            return table;
        }
        /// <summary>
        /// Same slicing as the manifest table, but it edits dtAttract in place: ISLOCKED "Y"
        /// becomes "True" and anything else "False", and the bill number is hyphenated before the
        /// row is imported.
        /// </summary>
        private DataTable GetAttractDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("BILLID");
            table.Columns.Add("BILLNUMBER");
            table.Columns.Add("DESTINATIONFACILITYDISPLAYNAME");
            table.Columns.Add("LOCATIONDISPLAY");
            table.Columns.Add("FLAGDISPLAY");
            table.Columns.Add("BILLSTATUS");
            table.Columns.Add("UNITQUANTITY");
            table.Columns.Add("TOTALHUSLOADED");
            table.Columns.Add("TOTALPIECESLOADED");
            table.Columns.Add("TOTALWEIGHTLOADED");
            table.Columns.Add("TOTALHUSPENDING");
            table.Columns.Add("ISLEAVEONBOARD");
            table.Columns.Add("ISLOCKED");
            table.Columns.Add("NA");
            table.Columns.Add("RBTEXT");

            TotalRecords = attractRecCount;
            int lenIterator;
            if (startIndex + PageSize < TotalRecords)
            {
                lenIterator = PageSize;
            }
            else
            {
                lenIterator = TotalRecords - (PageIndex - 1) * PageSize;
            }

            //Restore Previous Question Answers
            RestoreManifestAnswers();

            int TotalRows = 0;

            for (int rcount = 0; rcount < lenIterator; rcount++)
            {
                if (dtAttract.Rows[rcount]["ISLOCKED"].ToString() == "Y")
                {
                    dtAttract.Rows[rcount]["ISLOCKED"] = "True";
                }
                else
                {
                    dtAttract.Rows[rcount]["ISLOCKED"] = "False";
                }
                dtAttract.Rows[rcount]["BILLNUMBER"] = dtAttract.Rows[rcount]["BILLNUMBER"] != null ? dtAttract.Rows[rcount]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtAttract.Rows[rcount]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                table.ImportRow(dtAttract.Rows[rcount]);
                TotalRows++;
            }
            return table;
        }
        /// <summary>
        /// Same pattern for blocked bills, keyed by BILLHEADERID. ImportRow fills only the columns
        /// whose names match this table.
        /// </summary>
        private DataTable GetBlockDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("BILLHEADERID");
            table.Columns.Add("BILLNUMBER");
            table.Columns.Add("DESTINATIONFACILITYDISPLAYNAME");
            table.Columns.Add("LOCATIONDISPLAY");
            table.Columns.Add("FLAGDISPLAY");
            table.Columns.Add("BILLSTATUS");
            table.Columns.Add("UNITQUANTITY");
            table.Columns.Add("TOTALHUSLOADED");
            table.Columns.Add("TOTALPIECESLOADED");
            table.Columns.Add("TOTALWEIGHTLOADED");
            table.Columns.Add("TOTALHUSPENDING");
            table.Columns.Add("ISLEAVEONBOARD");
            table.Columns.Add("ISLOCKED");
            table.Columns.Add("NA");
            table.Columns.Add("RBTEXT");
            
            TotalRecords = blockRecCount;
            int lenIterator;
            if (startIndex + PageSize < TotalRecords)
            {
                lenIterator = PageSize;
            }
            else
            {
                lenIterator = TotalRecords - (PageIndex - 1) * PageSize;
            }

            //Restore Previous Question Answers
            RestoreManifestAnswers();
                    
            for (int rcount = 0; rcount < lenIterator; rcount++)
            {
                dtBlock.Rows[rcount]["BILLNUMBER"] = dtBlock.Rows[rcount]["BILLNUMBER"] != null ? dtBlock.Rows[rcount]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtBlock.Rows[rcount]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
               table.ImportRow(dtBlock.Rows[rcount]);
            }
            return table;
        }
        /// <summary>
        /// Goes back to page 1, offset 0, and clears the total until the next bind.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }

        /// <summary>
        /// Requests one page of attracted bills (start startIndex + 1, six rows, ID ascending) for
        /// the door definition, then stores the total and binds the grid. SetPagination updates the
        /// page buttons and labels from the same paging values.
        /// </summary>
        private void BindAttractData()
        {
            string strErrMsg = string.Empty;
            lblErrorMsg.Content = string.Empty;
            try
            {
                string strMessage = string.Empty;
                int RecordCount = 0;
                dtAttract = billPresenter.getBillsAttractedByDefinition(
                               ref strMessage
                               , startIndex + 1
                               , PageSize
                               , "ID"
                               , "ASC"
                               , ref RecordCount
                               , Convert.ToInt32(_atdoordefinitionid)
                               , 1);
                if (dtAttract != null && strMessage == "N")
                {
                    attractRecCount = RecordCount;
                    Block_btn.Visibility = Visibility.Visible;
                    brd_Block.Visibility = Visibility.Visible;
                    dgAttract.ItemsSource = GetAttractDataTable().DefaultView;

                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords,
                                       btnNextManifest,
                                       btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    Block_btn.Visibility = Visibility.Hidden;
                    brd_Block.Visibility = Visibility.Hidden;
                    // FMA0007 and FMA0004 clear the grid quietly. Other codes show a message and
                    // leave the previous rows in the grid.
                    if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        dgAttract.ItemsSource = null;
                    }
                    else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        dgAttract.ItemsSource = null;
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAttract.Rows[0]["HELPMESSAGE"].ToString(),
                                                         "MobileSupervisor", false, false);
                    }
                }

            }
            //Data Exceptions 
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                if (Dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                            " MethodName:BindAttractData Errormessage: " + ex.Message;

                MsgBox(strErrMsg,
                                "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Requests blocked bills sorted by bill number. On success it shows the UnBlock controls
        /// and binds the formatted page.
        /// </summary>
        private void BindBlockData()
        {
            string strErrMsg = string.Empty;
            lblErrorMsg.Content = string.Empty;
            try
            {
                string strMessage = string.Empty;
                int RecordCount = 0;
                dtBlock = billPresenter.getBlockedBillsByDefinition(
                               ref strMessage
                               , startIndex + 1
                               , PageSize
                               , "BILLNUMBER"
                               , "ASC"
                               , ref RecordCount
                               , Convert.ToInt32(_atdoordefinitionid));
                if (dtBlock != null && strMessage == "N")
                {
                    blockRecCount = RecordCount;
                    brd_UnBlock.Visibility = Visibility.Visible;
                    UnBlock_btn.Visibility = Visibility.Visible;

                    dgBlock.ItemsSource = GetBlockDataTable().DefaultView;
                    
                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords,
                                       btnNextManifest,
                                       btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    brd_UnBlock.Visibility = Visibility.Hidden;
                    UnBlock_btn.Visibility = Visibility.Hidden;
                    if (dtBlock.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dtBlock.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dtBlock.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        dgBlock.ItemsSource = null;
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtBlock.Rows[0]["HELPMESSAGE"].ToString(),
                                                         "MobileSupervisor", false, false);
                    }
                }

            }
            //Data Exceptions 
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                if (Dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                            " MethodName:BindAttractData Errormessage: " + ex.Message;

                MsgBox(strErrMsg,
                                "MobileSupervisor", false, false);
            }
        }
        /// <summary>
        /// Loads the door's location summary and fills the location panel. It also sets strIsFlip,
        /// destinationfacility and strManifestClass, which decide the survey path. Nothing runs
        /// without a login record, although the getter always provides one.
        /// </summary>
        private void BindLocationData(ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive objholdActive)
        {
            if (objLoginType != null)
            {
                string strErrMsg = string.Empty;
                try
                {
                    string strMessageIndicator = string.Empty;
                    string strIsFlip = string.Empty;
                    int index = objholdActive.LocationNumber.Trim().IndexOf(".");
                    // Same location trimming as the manifest header, so both panels query with
                    // "010" for "010.0".
                    string locationNo = index == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(index, 2);

                    // The flip flag comes back through a local of the same name and is copied to
                    // the field only on success.
                    DataTable dt = locationPresenter.getLocationSummary(ref strMessageIndicator
                              , objholdActive.Facilityid
                              , objholdActive.DoororBay
                              , locationNo
                              , ref strIsFlip
                              );
                    if (dt != null && strMessageIndicator == "N")
                    {
                        this.strIsFlip = strIsFlip;
                        tbDoor.Text = locationNo;
                        // A unit of "*None" is shown as VACANT.
                        tbTrailer.Text = dt.Rows[0]["UNIT"].ToString().Trim() == "*None" ? "VACANT" : dt.Rows[0]["UNIT"].ToString().Trim();
                        tbOrigin.Text = dt.Rows[0]["ORIGINSHORTNAME"].ToString();
                        tbDestination.Text = dt.Rows[0]["DESTINATIONSHORTNAME"].ToString();
                        tbDefination.Text = dt.Rows[0]["USEDISPLAY"].ToString();
                        destinationfacility = dt.Rows[0]["DESTINATIONFACILITY"].ToString();

                        tbHTxt.Text = dt.Rows[0]["FLAGCLASSCODE1"] != null ? dt.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        tbHTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT1"] != null ? dt.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        tbCTxt.Text = dt.Rows[0]["FLAGCLASSCODE2"] != null ? dt.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        tbCTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT2"] != null ? dt.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        tbGTxt.Text = dt.Rows[0]["FLAGCLASSCODE3"] != null ? dt.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        tbGTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT3"] != null ? dt.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        tbNTxt.Text = dt.Rows[0]["FLAGCLASSCODE4"] != null ? dt.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        tbNTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT4"] != null ? dt.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        tbOTxt.Text = dt.Rows[0]["FLAGCLASSCODE5"] != null ? dt.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        tbOTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT5"] != null ? dt.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        LocStatustxt.Text = dt.Rows[0]["LOCACTIVITYSHORTDESC"] != null ? dt.Rows[0]["LOCACTIVITYSHORTDESC"].ToString().Trim() : string.Empty;

                        // The manifest class picks the question filter and setup call later, so a
                        // failed lookup here leaves the previous class in place.
                        strManifestClass = dt.Rows[0]["MANIFESTCLASS"] != null ? dt.Rows[0]["MANIFESTCLASS"].ToString().Trim() : string.Empty;
                        tbManifestClass.Text = strManifestClass;
                    }

                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {                                       
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                     "MobileSupervisor", false, false);

                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0035")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(),
                                                     "MobileSupervisor", false, false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(),
                                                         "MobileSupervisor", false, false);
                    }

                }
                //Data Exceptions 
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
                {
                    if (Dex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                    "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(Dex.Errormessage.ToString(),
                                                     "MobileSupervisor", false, false);
                    }

                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
                {
                    MsgBox(Sex.Errormessage.ToString(),
                                                     "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                                " MethodName:BindReasonsData Errormessage: " + ex.Message;

                    MsgBox(strErrMsg,
                                    "MobileSupervisor", false, false);
                }
            }


        }
        /// <summary>
        /// Saves the visible rows' choices into ManifestQueAns before fetching the next page, so
        /// edits survive paging and filter changes. It then fetches, normalises and binds one page
        /// of manifest bills.
        /// </summary>
        private void BindManifestData()
        {
            string strErrMsg = string.Empty;
            lblErrorMsg.Content = string.Empty;
            try
            {
                if (dgManifest.HasItems)
                {
                    GetManifestAnswers(dgManifest);
                }
                string strMessageIndicator =string.Empty;
                int RecordCount = 0;
                
                dtManifest = manifestPresenter.GetManifestDetails( ref strMessageIndicator
                                                                , startIndex + 1
                                                                , PageSize
                                                               , "ID"
                                                               , "ASC"
                                                               , ref RecordCount
                                                               , ManifestID
                                                               , strLoadFilter
                                                               );

                // The NA column is added to the fetched table so FormatManifestDataTable and
                // RestoreManifestAnswers can write to it.
                dtManifest.Columns.Add("NA");
                if (dtManifest != null && strMessageIndicator == "N")
                {
                    manifestrecCount = RecordCount;
                    // The flags are turned into True/False before the slice is copied, so the
                    // grid's check columns bind to bool-like values.
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifDataTable().DefaultView;

                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords,
                                       btnNextManifest,
                                       btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        // FMA0007 means no rows: the grid and page labels are cleared.
                        dgManifest.ItemsSource = null;
                        lblOn.Text = "";
                        lblTotalPg.Text = "";
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"].ToString(),
                                                         "MobileSupervisor", false,false);
                    }
                }

            }
            //Data Exceptions 
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
            {
                if (Dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                "DataLayerCustomException", false,false);
                }
                else
                {
                    MsgBox(Dex.Errormessage.ToString(),
                                                 "MobileSupervisor", false,false);
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
            {
                MsgBox(Sex.Errormessage.ToString(),
                                                 "MobileSupervisor", false,false);
            }
            catch (Exception ex)
            {
                strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                            " MethodName:BindManifestData Errormessage: " + ex.Message;

                MsgBox(strErrMsg,
                                "MobileSupervisor", false,false);
            }
        }

        #region required functions to manage Manifest answers

        /// <summary>
        /// Reads the bill ID, leave-on-board, lock and NA values from every realized grid row by
        /// ItemArray position (0, 10, 11, 12). These match the column order of GetManifDataTable. A
        /// new bill is appended. A bill whose values changed is removed and appended again, so each
        /// bill ID appears only once.
        /// </summary>
        public void GetManifestAnswers(DataGrid dg)
        {
            foreach (DataGridRow dgr in GetDataGridRows(dg))
            {

                string Billid = string.Empty;
                string LBValue = string.Empty;
                string LKValue = string.Empty;
                string NAValue = string.Empty;
                string NAValue_New = "False";


                Billid = ((System.Data.DataRowView)(dgr.DataContext)).Row.ItemArray[0].ToString();
                LBValue = ((System.Data.DataRowView)(dgr.DataContext)).Row.ItemArray[10].ToString();
                LKValue = ((System.Data.DataRowView)(dgr.DataContext)).Row.ItemArray[11].ToString();
                NAValue = ((System.Data.DataRowView)(dgr.DataContext)).Row.ItemArray[12].ToString();

                // A row with no choice made is saved as NA = True.
                if (LBValue == "False" && LKValue == "False" && NAValue == "False")
                {
                    LBValue = "False";
                    LKValue = "False";
                    NAValue = "True";
                    NAValue_New = "False";
                }

                if (!IsBillIDExist(Billid))
                {
                    ManifestQueAns.Add(new QuestionAnswerManifest(Billid, LBValue, LKValue, NAValue, NAValue_New));
                }
                else
                {
                    QuestionAnswerManifest Items = new QuestionAnswerManifest(Billid, LBValue, LKValue, NAValue, NAValue_New);

                    if (!IsArrayObjectSame(Billid, LBValue, LKValue, NAValue))
                    {
                        int rmIndex = GetIndexWithBillID(Billid);
                        ManifestQueAns.RemoveAt(rmIndex);
                        ManifestQueAns.Add(new QuestionAnswerManifest(Billid, LBValue, LKValue, NAValue, NAValue_New));
                    }
                }
            }


        }
        /// <summary>
        /// Writes saved leave-on-board, lock and NA values back into the fetched rows by bill ID.
        /// This runs only when the page has more than one row, so a single-row page shows the
        /// server values.
        /// </summary>
        public void RestoreManifestAnswers()
        {
            if (dtManifest != null)
                if (dtManifest.Rows.Count > 1)
                {
                    foreach (System.Data.DataRow dr in dtManifest.Rows)
                    {
                        string BillId = dr["BILLID"].ToString();
                        if (IsBillIDExist(BillId))
                        {
                            int index = GetIndexWithBillID(BillId);
                            QuestionAnswerManifest lpAnswers = (QuestionAnswerManifest)ManifestQueAns[index];
                            dr["ISLEAVEONBOARD"] = lpAnswers.LOB;
                            dr["ISLOCKED"] = lpAnswers.Lock;
                            dr["NA"] = lpAnswers.NA;
                        }
                    }
                }
        }
        /// <summary>
        /// Serialises ManifestQueAns into strManifestXML with the default namespaces removed, no
        /// indenting and no declaration. A fixed XML declaration is then put in front.
        /// </summary>
        private void GetManifestXML()
        {
            QuestionAnswerHeaderManifest Manifest = new QuestionAnswerHeaderManifest();
            Manifest.Items = ManifestQueAns.ToArray();

            XmlSerializer x = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UnicodeEncoding(false, false);
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;

            using (StringWriter textWriter = new StringWriter())
            {
                using ( XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    x.Serialize(xmlWriter, Manifest, ns);
                }
                strManifestXML = "<?xml version='1.0' ?>"
                        + (textWriter.ToString());
            }
        }

        /// <summary>
        /// Yields only the rows that have a generated container. Under row virtualization, rows off
        /// screen are skipped, so GetManifestAnswers saves only the rows that are realized.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            if (null == itemsSource) yield break;
            foreach (var item in itemsSource)
            {
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (null != row) yield return row;
            }
        }
        #endregion
        /// <summary>
        /// Builds a five-row manifest table with fixed values in the same column layout as the
        /// manifest grid.
        /// </summary>
        private DataTable GetManifestDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("BILLID");
            table.Columns.Add("BILLNUMBER");
            table.Columns.Add("DESTINATIONDSPNAME");
            table.Columns.Add("LOCATIONDISPLAY");
            table.Columns.Add("FLAGDISPLAY");
            table.Columns.Add("TOTALPIECESLOADED");
            table.Columns.Add("TOTALWEIGHTLOADED");
            table.Columns.Add("ISLEAVEONBOARD");
            table.Columns.Add("ISLOCKED");
            table.Columns.Add("NA");
            table.Columns.Add("RBTEXT");
            table.Rows.Add("001", "024-1568101", "010-CHA", "010.TLR", "Poison", "3", "3100", "N", "Y", "N", "LOB");
            table.Rows.Add("002", "024-1568001", "010-CHA", "010.BAY", "Misload", "6", "6160", "Y", "N", "N", "LO");
            table.Rows.Add("003", "053-2489789", "001-RIC", "055.TLR", "Next Day", "4", "1375", "N", "Y", "N", "LOB");
            table.Rows.Add("004", "024-1568050", "019-ABD", "005.BAY", "Missed Weigh", "1", "250", "Y", "N", "N", "LO");
            table.Rows.Add("005", "051-1735687", "105-FTM", "820.TLR", "Consumable", "5", "3145", "N", "N", "N", "LOB");
            return table;
        }
        /// <summary>
        /// After a YES, saves the grid choices and sends the manifest XML. Success is judged by the
        /// indicator alone. It stores RecordCount as ManifestTransationID and then selects the
        /// survey tab, which starts the wizard.
        /// </summary>
        private void btnSaveManifest_Click(object sender, RoutedEventArgs e)
        {
            string strErrMsg = string.Empty;

            if (MsgBox("Are you sure you want to Save the Manifest?",
                                "MobileSupervisor", true, true))
            {
                try
                {
                    string strMessageIndicator = string.Empty;
                    int RecordCount = 0;
                    GetManifestAnswers(dgManifest);
                    GetManifestXML();

                    DataTable dt = manifestPresenter.UpdateManifestDetailsFromXML(
                                                              ref strMessageIndicator
                                , "MS-OPN-LOD-TLR"//PermissionCode
                                , strManifestXML
                                , ref RecordCount
                                , ManifestID
                                );

                    if (strMessageIndicator == "N")
                    {
                        ManifestTransationID = RecordCount;
                        rbtnSurvey.IsChecked = true;
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(),
                                                    "MobileSupervisor",
                                                    false,false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                     "MobileSupervisor", false,false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(),
                                                         "MobileSupervisor", false,false);
                    }
                }
                //Data Exceptions 
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
                {
                    if (Dex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                    "DataLayerCustomException", false,false);
                    }
                    else
                    {
                        MsgBox(Dex.Errormessage.ToString(),
                                                     "MobileSupervisor", false,false);
                    }

                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
                {
                    MsgBox(Sex.Errormessage.ToString(),
                                                     "MobileSupervisor", false,false);
                }
                catch (Exception ex)
                {
                    strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                                " MethodName:btnSaveManifest_Click Errormessage: " + ex.Message;

                    MsgBox(strErrMsg,
                                    "MobileSupervisor", false,false);
                }

            }//End Question
        }

        #region Pagination Related Methods

        /// <summary>
        /// True when any saved entry has this bill ID.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> itemlist = (from QuestionAnswerManifest QAM in ManifestQueAns
                                                            where QAM.BillID == BillID
                                                            select QAM);
            return (itemlist.Any() && itemlist.Count() > 0);
        }
        /// <summary>
        /// True when an entry matches the bill ID and all three choices. NAValue_New is not
        /// compared.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue)
        {
            IEnumerable<QuestionAnswerManifest> itemlist = (from QuestionAnswerManifest QAM in ManifestQueAns
                                                            where QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue
                                                            select QAM);
            return (itemlist.Any() && itemlist.Count() > 0);
        }
        /// <summary>
        /// Returns the list index only when exactly one entry has the bill ID, and −1 otherwise.
        /// GetManifestAnswers keeps the IDs unique.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {

            IEnumerable<QuestionAnswerManifest> itemlist = (from QuestionAnswerManifest QAM in ManifestQueAns
                                                            where QAM.BillID == BillID
                                                            select QAM);
            if (itemlist.Any() && itemlist.Count() == 1)
            {
                return ManifestQueAns.IndexOf(itemlist.ElementAt(0));
            }
            else
            {
                return -1;
            }

        }

        #endregion


       
        /// <summary>
        /// Normalises the flags: "Y" or "True" becomes true and anything else false. NA is true
        /// only when both flags are false, so leave-on-board "N" with lock "Y" gives false, true
        /// and NA false.
        /// </summary>
        private void FormatManifestDataTable()
        {
            foreach(DataRow row in dtManifest.Rows)
            {
               row["ISLEAVEONBOARD"] =row["ISLEAVEONBOARD"] == null ? false :
                    ( (row["ISLEAVEONBOARD"].ToString() == "Y" || row["ISLEAVEONBOARD"].ToString() == "True") ?true:false);

               row["ISLOCKED"] = row["ISLOCKED"] == null ? false :
                    ((row["ISLOCKED"].ToString() == "Y" || row["ISLOCKED"].ToString() == "True") ? true : false);


                row["NA"] = row["ISLEAVEONBOARD"].ToString() == "False" && row["ISLOCKED"].ToString() == "False" ? true : false;
            }
        }
        #endregion Binding
        #region RightPanel


        /// <summary>
        /// Method to Get Manifest Header
        /// </summary>
        private void DisplayManifestHeader(string SearchCode, string searchType)
        {
            // Looks up the manifest for the location and door and fills the freight panel. It also
            // sets ManifestID and the local manifest status that the setup check depends on.
            // Nothing runs when searchType is empty.
            if (!string.IsNullOrEmpty(searchType))
            {
                string strErrMsg = string.Empty;
                try
                {
                    string strMessage = string.Empty;

                    // A location such as "010.0" is cut to "010" by removing the dot and the
                    // next character. Only a two-character suffix is fully removed.
                    int index = SearchCode.Trim().IndexOf(".");
                    string locationNo = index == -1 ? SearchCode : SearchCode.Trim().Remove(index, 2);

                        DataTable dt = manifestPresenter.searchManifest(ref strMessage
                            , locationNo
                            , searchType
                            );
                        // Only the indicator is checked for success, and row 0 then holds the
                        // manifest header.
                        if (strMessage == "N")
                        {
                            txtDoor.Text = locationNo;
                            txtTlrID.Text = dt.Rows[0]["UNIT"] != null ? dt.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                            txtManifestID.Text = dt.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dt.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                            
                            // The filter picks the totals. "L" shows loaded totals, "*" shows
                            // pending totals, and " " shows pending minus loaded, so 10 pending
                            // bills with 4 loaded show 6.
                            if (strLoadFilter == "L")
                            {
                                txtBills.Text = dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                                txtUnits.Text = dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                                txtWt.Text = dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dt.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                            }
                            else if (strLoadFilter == " ")
                            {
                                txtBills.Text = (Convert.ToInt32(dt.Rows[0]["TOTALBILLSPENDING"] != null ? dt.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty)).ToString();
                                txtUnits.Text = (Convert.ToInt32(dt.Rows[0]["TOTALHUSPENDING"] != null ? dt.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty)).ToString();
                                txtWt.Text = (Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? dt.Rows[0]["TOTALWEIGHTPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? dt.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty)).ToString();
                            }
                            else if (strLoadFilter == "*")
                            {
                                txtBills.Text = dt.Rows[0]["TOTALBILLSPENDING"] != null ? dt.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                                txtUnits.Text = dt.Rows[0]["TOTALHUSPENDING"] != null ? dt.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                                txtWt.Text = dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dt.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                            }

                            string Cubic = dt.Rows[0]["TRAILERCUBETHISLEG"] != null ? dt.Rows[0]["TRAILERCUBETHISLEG"].ToString().Trim() : string.Empty;
                            txtCubicPct.Text = Cubic + "%";
                            txtLocalWght.Text = dt.Rows[0]["LOCALWEIGHT"] != null ? string.Format("{0:N0}", dt.Rows[0]["LOCALWEIGHT"]) : string.Empty;

                            // A missing or zero ID leaves ManifestID at 0, which lets the remote
                            // trailer-setup check run.
                            ManifestID = dt.Rows[0]["ID"] != null ? Convert.ToInt32(dt.Rows[0]["ID"].ToString().Trim()) : 0;
                            string HasLive = dt.Rows[0]["HASLIVEMANIFEST"] != null ? dt.Rows[0]["HASLIVEMANIFEST"].ToString().Trim() : string.Empty;
                            // Green marks a live manifest and yellow any other value.
                            stkpnlManifest.Background = (HasLive == "Y" ? Brushes.LimeGreen : Brushes.Yellow);
                            
                            //Bind Flag Classifications
                            Htxt.Text = dt.Rows[0]["FLAGCLASSCODE1"] != null ? dt.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                            HtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT1"] != null ? dt.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                            Ctxt.Text = dt.Rows[0]["FLAGCLASSCODE2"] != null ? dt.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                            CtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT2"] != null ? dt.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                            Gtxt.Text = dt.Rows[0]["FLAGCLASSCODE3"] != null ? dt.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                            GtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT3"] != null ? dt.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                            Ntxt.Text = dt.Rows[0]["FLAGCLASSCODE4"] != null ? dt.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                            NtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT4"] != null ? dt.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                            Otxt.Text = dt.Rows[0]["FLAGCLASSCODE5"] != null ? dt.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                            OtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT5"] != null ? dt.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                            //Bind the Manifest Status
                            ManifestStatustxt.Text = dt.Rows[0]["histLocationActivityCode"] != null ? dt.Rows[0]["histLocationActivityCode"].ToString().Trim() : string.Empty;
                            strLocalManifeststatuscode = dt.Rows[0]["LOCALMANIFESTSTATUSCODE"] != null ? dt.Rows[0]["LOCALMANIFESTSTATUSCODE"].ToString().Trim() : string.Empty;

                            TotalBillsLoaded.Text = dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                            TotalPiecesLoaded.Text = dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                            TotalWeightLoaded.Text = dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dt.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                            TotalBillsPending.Text = dt.Rows[0]["TOTALBILLSPENDING"] != null ? dt.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                            TotalPiecesPending.Text = dt.Rows[0]["TOTALHUSPENDING"] != null ? dt.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                            TotalWeightPending.Text = dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dt.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                            // The bill and piece differences are parsed from the unformatted texts
                            // just set. Weight is worked out from the raw columns, because the
                            // weight texts carry N0 group separators that Convert.ToInt32 would
                            // reject.
                            TotalBills.Text = (Convert.ToInt32(TotalBillsPending.Text) - Convert.ToInt32(TotalBillsLoaded.Text)).ToString();
                            TotalPieces.Text = (Convert.ToInt32(TotalPiecesPending.Text) - Convert.ToInt32(TotalPiecesLoaded.Text)).ToString();
                            string WeightVal = String.Empty;
                            WeightVal = (Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? dt.Rows[0]["TOTALWEIGHTPENDING"] : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? dt.Rows[0]["TOTALWEIGHTLOADED"] : string.Empty)).ToString();
                            TotalWeight.Text = string.Format("{0:N0}", Convert.ToInt32(WeightVal)).ToString();
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(),
                                                         "MobileSupervisor", false,false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(),
                                                         "MobileSupervisor", false,false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(),
                                                         "MobileSupervisor", false,false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(),
                                                         "MobileSupervisor", false,false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() != "FMA0007")
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(),
                                                             "MobileSupervisor", false,false);
                        }
                    
                }
                //Data Exceptions 
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException Dex)
                {
                    if (Dex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(),
                                                    "DataLayerCustomException", false,false);
                    }
                    else
                    {
                        MsgBox(Dex.Errormessage.ToString(),
                                                     "MobileSupervisor", false,false);
                    }

                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException Sex)
                {
                    MsgBox(Sex.Errormessage.ToString(),
                                                     "MobileSupervisor", false,false);
                }
                catch (Exception ex)
                {
                    strErrMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name +
                                " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;

                    MsgBox(strErrMsg,
                                    "MobileSupervisor", false,false);
                }
            }//End Searchtype
        }

        #region Reusable Method

        /// <summary>
        /// Adds a dash after the third character of numbers that are at least eight characters long
        /// and have no dash yet, so "12345678" becomes "123-45678". Shorter numbers, or numbers
        /// already dashed, are returned unchanged.
        /// </summary>
        private string MaskNos(string unMask)
        {
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8 && !unMask.Contains('-'))
                return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            else
                return unMask;
        }



        #endregion

        /// <summary>
        /// Uses the hyperlink's NavigateUri text as the bill ID and opens the freight bill page for
        /// it. Links without a URI are ignored.
        /// </summary>
        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperLink = e.OriginalSource as Hyperlink;
            if (hyperLink != null)
            {
                if (hyperLink.NavigateUri != null)
                {
                    string strBillID = string.Empty;
                    strBillID = hyperLink.NavigateUri.ToString().Trim();
                    if (strBillID != string.Empty)
                    {
                        frmFreightBill fb = new frmFreightBill(strBillID);
                        NavigationService.Navigate(fb);
                    }
                }
            }
        }

        private void dgAttract_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void dgBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion RightPanel

        /// <summary>
        /// Switches between the two left panels by the button's current text and reloads the panel
        /// being shown, either the location summary or the manifest header.
        /// </summary>
        private void rdbtnFright_Click(object sender, RoutedEventArgs e)
        {
            if (rdbtnFright.Content.ToString() == ("Freight   >>"))
            {
                rdbtnFright.Content = "Location   >>";
                Loc.Visibility = System.Windows.Visibility.Visible;
                Fri.Visibility = System.Windows.Visibility.Collapsed;
                BindLocationData(_objholdActive);
            }
            else
            {
                
                rdbtnFright.Content = "Freight   >>";
                Fri.Visibility = System.Windows.Visibility.Visible;
                Loc.Visibility = System.Windows.Visibility.Collapsed;
                DisplayManifestHeader(_LocationNumber,_DoororBay);
            }
        }

        /// <summary>
        /// Opens the image's context menu on a left click, anchored to the image.
        /// </summary>
        private void MenuItems_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Image image = sender as Image;
                ContextMenu context = image.ContextMenu;
                context.PlacementTarget = image;
                context.IsOpen = true;
            }
        }

        /// <summary>
        /// Rebinds the checked tab from page 1, then refreshes the manifest header so its totals
        /// match the grid.
        /// </summary>
        private void Refresh_btn_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnManifest.IsChecked == true)
            {
                this.ResetpageIndex();
                BindManifestData();
            }
            else if (rdbtnAttract.IsChecked == true)
            {
                this.ResetpageIndex();
                BindAttractData();
            }
            else if (rdbtnBlock.IsChecked == true)
            {
                this.ResetpageIndex();
                BindBlockData();
            }

            DisplayManifestHeader(_LocationNumber,_DoororBay);
        }

        /// <summary>
        /// Selects the loaded-bills view: button1 is highlighted, the filter is "L", the grid is
        /// rebound from page 1 and the header is refreshed.
        /// </summary>
        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "Manifest Bills";
            txtUnitsheader.Text = "Manifest Units";
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground =  Brushes.LightGray;
            stkManifestPnltext.Text = "View Manifest Bills";
            strLoadFilter = "L";
            this.ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber,_DoororBay);
        }

        /// <summary>
        /// Selects the active-bills view with filter " ", which shows pending minus loaded totals
        /// in the header.
        /// </summary>
        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "Active Bills";
            txtUnitsheader.Text = "Active Units";
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground =  Brushes.LightGray;
            stkManifestPnltext.Text = "View Active Bills";
            strLoadFilter = " ";
            this.ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber,_DoororBay);
        }

        /// <summary>
        /// Selects the all-bills view with filter "*", which shows pending totals.
        /// </summary>
        private void View_All_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "All Bills";
            txtUnitsheader.Text = "All Units";
            button3.Focus();
            button1.Foreground =  Brushes.LightGray;
            button2.Foreground =  Brushes.LightGray;
            button3.Foreground =  Brushes.Yellow;
            stkManifestPnltext.Text = "View All Bills";
            strLoadFilter = "*";
            this.ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber,_DoororBay);
        }

        /// <summary>
        /// Reapplies the filter that matches the highlighted button. The button's yellow Foreground
        /// is the only record of which view is active.
        /// </summary>
        private void Refresh_btn1_Click(object sender, RoutedEventArgs e)
        {
            if (button1.Foreground == Brushes.Yellow)
            {
                strLoadFilter = "L";
                this.ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber,_DoororBay);
            }
            else if (button2.Foreground == Brushes.Yellow)
            {
                strLoadFilter = " ";
                this.ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber,_DoororBay);
            }
            else if (button3.Foreground == Brushes.Yellow)
            {
                strLoadFilter = "*";
                this.ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber,_DoororBay);
            }
        }

        /// <summary>
        /// Shows the open-load panel and hides the bill lists, paging and filter buttons.
        /// </summary>
        private void rdbtnOpenLoad_Checked(object sender, RoutedEventArgs e)
        {
            brdPaging.Visibility = Visibility.Hidden;
            StkpnlOpenload.Visibility = Visibility.Visible;
            stkPnlAttract.Visibility = Visibility.Collapsed;
            stkPnlManifest.Visibility = Visibility.Collapsed;
            stkPnlBlock.Visibility = Visibility.Collapsed;
            UnBlock_btn.Visibility = Visibility.Collapsed;
            Block_btn.Visibility = Visibility.Collapsed;
            button1.Visibility = Visibility.Hidden;
            button2.Visibility = Visibility.Hidden;
            button3.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens the loaded-bills view from a link. The header gets only the first three characters
        /// of the location, so "010.0" becomes "010". A location shorter than three characters
        /// makes Substring throw.
        /// </summary>
        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground =  Brushes.LightGray;
            button3.Foreground =  Brushes.LightGray;
            stkManifestPnltext.Text = "View Manifest Bills";
            rbtnManifest.IsChecked = true;
            strLoadFilter = "L";
            this.ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3),_DoororBay);
        }

        /// <summary>
        /// Despite the handler name, this selects the all-bills view ("*").
        /// </summary>
        private void Hyperlink_Pending(object sender, RoutedEventArgs e)
        {
            button3.Focus();
            button1.Foreground =  Brushes.LightGray;
            button2.Foreground =  Brushes.LightGray;
            button3.Foreground =  Brushes.Yellow;
            stkManifestPnltext.Text = "View All Bills";
            rbtnManifest.IsChecked = true;
            strLoadFilter = "*";
            this.ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3),_DoororBay);

        }

        /// <summary>
        /// Selects the active-bills view (" ") from a link.
        /// </summary>
        private void Hyperlink_Active(object sender, RoutedEventArgs e)
        {
            button2.Focus();
            button2.Foreground =  Brushes.Yellow;
            button1.Foreground =  Brushes.LightGray;
            button3.Foreground =  Brushes.LightGray;
            stkManifestPnltext.Text = "View Active Bills";
            rbtnManifest.IsChecked = true;
            strLoadFilter = " ";
            this.ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3),_DoororBay);

        }


        /// <summary>
        /// Uses the pressed button's text as the bill ID. The touch handler and the click handler
        /// below both open the same freight bill page.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            string strBillID = ((Button)sender).Content.ToString().Trim();
            if (strBillID != string.Empty)
            {
                frmFreightBill fb = new frmFreightBill(strBillID);
                NavigationService.Navigate(fb);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string strBillID = ((Button)sender).Content.ToString().Trim();
            if (strBillID != string.Empty)
            {
                frmFreightBill fb = new frmFreightBill(strBillID);
                NavigationService.Navigate(fb);
            }
        }


   }
}
