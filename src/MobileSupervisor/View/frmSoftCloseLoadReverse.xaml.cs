/*
 * Shows the manifest header for one door or bay passed in through a HoldActive object, lets the
 * user switch between a freight panel and a survey panel, and offers a confirmed request that
 * reverses the trailer's soft close. The constructor copies the location fields, builds the
 * survey, manifest and cube presenters with this page as their view, and loads the header. The
 * refresh button reloads the header with the same stored fields. The data helpers share one
 * pattern: a presenter call fills a ref status string, and when that status marks an error the
 * first row's CODE column picks which message is shown. All feedback and the reverse confirmation
 * go through MsgBox, which opens a modal popup and turns any failure into false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.Controls;
using MobileSupervisor.View.Utility;
using System.Windows.Navigation;


namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmSoftCloseLoadReverse.xaml
    /// </summary>
    public partial class frmSoftCloseLoadReverse : Page, ISurveyview, IManifestView, ICubeView
    {

        #region Presenter/Services/Entities Declarartion

        /// <summary>
        /// Backing field for objLoginType. The getter creates it on demand.
        /// </summary>
        LoginType _logintype;
        private CubePresenter cubePresenter;
        private ManifestPresenter manifestPresenter;
        private SurveyPresenter surveryPresenter;
        /// <summary>
        /// The getter never returns null: it puts an empty LoginType in place whenever the field is
        /// null. The constructor overwrites it with the application-wide property, and if that
        /// property is null a fresh object is made on the next read.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if (_logintype == null)
                    _logintype = new LoginType();
                return _logintype;
            }
            set { _logintype = value; }
        }
        
        #endregion

        #region Instance Variables

        /// <summary>
        /// dtQuestions and dtSurveyControls are assigned by GetQuestions and
        /// GetSurveyActionControls. Each helper that fetches a table declares a local with the same
        /// name, so the helpers fill their locals and not these properties.
        /// </summary>
        public DataTable dtQuestions { get; set; }
        public DataTable dtSurveyControls { get; set; }
        public DataTable dtTrailerSpecs { get; set; }
        public DataTable dtManifestCubing { get; set; }
        /// <summary>
        /// The constructor sets these paging values to 1, 0 and 0.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        private int TrailerCubeThisLeg { get; set; }
        /// <summary>
        /// Read by FormatManifestDataTable. DisplayManifestHeader uses its own local table of the
        /// same name, so it does not set this property.
        /// </summary>
        private DataTable dtManifest { get; set; }
        private string UpdateTimestamp { get; set; }
        private string strManifestXML { get; set; }
        /// <summary>
        /// Filled from the ID column of the header query. btnReverse_Click passes it to
        /// ChangeTrailerActivity, so a reverse should only be attempted after the header has
        /// loaded.
        /// </summary>
        private int ManifestID { get; set; }
        private int ManifestTransationID { get; set; }
        /// <summary>
        /// _DoororBay, _facilityid and the _Location fields are copied from HoldActive in the
        /// constructor and never reassigned. _LocationUpdatedTimestamp and _locationid go into the
        /// reverse request unchanged.
        /// </summary>
        private string  _DoororBay;
        int _facilityid;
        private string txtCubicFeet { get; set; }
        private string txtCubicPercentage { get; set; }
        private string txtFloor { get; set; }
        private string txtHeight { get; set; }
        private string _LocationNumber;
        private string _LocationUpdatedTimestamp;
        private Int64 _locationid;

        /// <summary>
        /// Untyped list that the bill lookups cast to QuestionAnswerManifest. Any other element
        /// type makes those queries throw InvalidCastException.
        /// </summary>
        private ArrayList ManifestQueAns = new ArrayList();
        /// <summary>
        /// CallCubicManifest resets this list to four sections.
        /// </summary>
        private List<CubicSection> lstCubicSection = new List<CubicSection>();
        private List<CubicSection> lstCubicASection = new List<CubicSection>();
        private List<CubicSection> lstCubicBSection = new List<CubicSection>();
        private List<CubicSection> lstCubicCSection = new List<CubicSection>();
        private List<CubicSection> lstCubicDSection = new List<CubicSection>();
        /// <summary>
        /// Bills holds the freight bill entries built by AddRecordToBillGrid, and btnNext_Click
        /// uses its count for paging.
        /// </summary>
        private List<TrailerSpec> TrailerSpecList = new List<TrailerSpec>();
        private List<Bill> Bills = new List<Bill>();
        Dictionary<long, SurveyActionQuestions> FinalCheckAnswerList = new Dictionary<long, SurveyActionQuestions>();
        Dictionary<long, SurveyActionQuestions> FinalRateAnswerList = new Dictionary<long, SurveyActionQuestions>();
        /// <summary>
        /// GetCheckedSelectedItem appends the temporary items to FinalSurveyCheckItems.
        /// </summary>
        List<SurveyCheckItem> tempFinalSurveyCheckItems = new List<SurveyCheckItem>();
        List<SurveyCheckItem> FinalSurveyCheckItems = new List<SurveyCheckItem>();
        
        #endregion

        #region Frm_Load And Combobox Chnage Function

        /// <summary>
        /// Zero-based page index, moved by the Next and Preview buttons and kept at 0 or above.
        /// </summary>
        private int currentPageIndex;
        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        private const int maxShowRecord = 3;
        private List<SurveyActionControls> _SurveyActionControls;
        private List<SurveyActionQuestions> _SurveyQuestions;

        /// <summary>
        /// InitializeComponent runs first so the named controls exist before they are touched. The
        /// presenters are created before DisplayManifestHeader because it calls manifestPresenter.
        /// </summary>
        public frmSoftCloseLoadReverse(HoldActive objholdActive)
        {
            InitializeComponent();
            // Checking the freight option at start makes the freight view the initial selection.
            rdbtnFright.IsChecked = true; 
            BindBillGrid();
            footerUnload.ButtonMouseup += new MobileSupervisor.View.Controls.FooterMenu.MouseUpdelegate(footerUnload_ButtonMouseup);
            hedearOpenUnloadPnl.OnButtonClick += new WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);
            //Instantiate Server Call 
            surveryPresenter = new SurveyPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            cubePresenter = new CubePresenter(this);
            // A direct cast: a stored value of another type throws InvalidCastException here,
            // while null is accepted and later replaced by the objLoginType getter.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            //Setting DefaultValue
            PageIndex = 1; TotalRecords = 0; startIndex = 0;
            // The location and door values used by the header query, the soft-close message and
            // the reverse request all come from the HoldActive argument.
            _facilityid = objholdActive.Facilityid;
            _DoororBay = objholdActive.DoororBay;
            _locationid = objholdActive.locationid;
            _LocationNumber = objholdActive.LocationNumber;
            _LocationUpdatedTimestamp = objholdActive.LocationUpdatedTimestamp;
            ManifestID = 0;
            ManifestTransationID = 0;
            //Func CAll
            DisplayManifestHeader(_LocationNumber, _DoororBay);//For Second Page Header 
        }

        /// <summary>
        /// Goes back only when the navigation journal has an entry; otherwise the click does
        /// nothing.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        /// <summary>
        /// Navigates to Role.xaml with a URI relative to the application.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
           NavigationService.Navigate(new Uri("Role.xaml",UriKind.Relative ));
        }

        #endregion

        #region Function To Create Dummy BillNotes Grid
        /// <summary>
        /// The constructor calls this once, so Bills starts with ten entries.
        /// </summary>
        private void BindBillGrid()
        {
            AddRecordToBillGrid();
        }
        /// <summary>
        /// Each call appends ten Bill objects with fixed destination, door, flags, units and
        /// weight, and an empty LOB and Lock. Calling it again grows the list by another ten.
        /// </summary>
        private void AddRecordToBillGrid()
        {
            for (int i = 0; i < 10; i++)
            {
                Bill bill = new Bill();
                // GetRandom prefixes a "0", so GetRandom(3) is four characters and GetRandom(7) is
                // eight, giving a shape like "0123-01234567".
                bill.ProNumber = (GetRandom(3)) + "-" + (GetRandom(7));
                bill.Destination = "010-CHA";
                bill.Door = "010";
                bill.Flags = "Inspection";
                bill.Units = "3";
                bill.Weight = "3100";
                bill.LOB = "";
                bill.Lock = "";
                Bills.Add(bill);
            }
        }
        /// <summary>
        /// Starts from "0" and appends length digits from Random.Next(0, 9), whose upper bound is
        /// exclusive, so each digit is 0 through 8. For length 3 the result is four characters,
        /// such as "0572".
        /// </summary>
        private static string GetRandom(int length)
        {
            var random = new Random();
            string value = "0";
            for (int i = 0; i < length; i++)
            {
                value += random.Next(0, 9);
            }
            return value;
        }
        #endregion

        #region Next/Back Button Click    
        /// <summary>
        /// Bills.Count / 8 is integer division done before the conversion to double. With 10 bills
        /// that gives 1, Math.Ceiling(1.0) is 1, and the index stops advancing once it reaches 1.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Bills.Count / 8))))
                return;
            ++currentPageIndex;
        }
        /// <summary>
        /// Stops at 0 so the index never goes negative.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (currentPageIndex == 0)
                return;
            --currentPageIndex;
        }
        #endregion    

        #region Survey Details

        /// <summary>
        /// Asks the survey presenter for questions with the fixed arguments shown. The status "Y"
        /// means the first row is an error row. Only the four codes listed show a message; any
        /// other code passes silently, and in every case the table itself is returned. If the call
        /// throws, the message is shown and null is returned.
        /// </summary>
        private DataTable GetQuestionsDataTable()
        {
            DataTable dtQuestions = null;
            string strerrorCode = "";
            int TotalQuestions = 0;
            string strDescription = string.Empty;
            try
            {
                dtQuestions = surveryPresenter.getSurveyActionQuestions(ref strerrorCode, 1, 100, ref TotalQuestions, "Y", "MS-HRC-LOD-TLR", "*", "R");
                if ((dtQuestions != null) && (strerrorCode == "Y"))
                {
                    // Reading Rows[0] assumes that an error status always comes with at least one
                    // row.
                    if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), Constants.MessageBoxTitle);
                    }
                }
            }
            catch (DataLayerCustomException dlcx)
            {
                MsgBox(dlcx.Errormessage.ToString(), Constants.MessageBoxTitle);
            }
            catch (ServiceLayerCustomException slcx)
            {
                MsgBox(slcx.Errormessage.ToString(), Constants.MessageBoxTitle);
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:GetQuestionsDataTable" + " " + "Errormessage: " + ex.Message;
                MsgBox(strDescription, Constants.MessageBoxTitle);
            }
            return dtQuestions;
        }
        
         /// <summary>
         /// Turns each row into a SurveyActionQuestions and caches the list in _SurveyQuestions.
         /// Field&lt;long&gt; needs a non-null long in SURVEYQUESTIONID. A null table or a missing
         /// column throws, and that is caught below.
         /// </summary>
         public List<SurveyActionQuestions> GetQuestions()
        {
            string strDescription = string.Empty;
            try
            {
                dtQuestions = GetQuestionsDataTable();
                 _SurveyQuestions = (from row in dtQuestions.AsEnumerable()
                             select new SurveyActionQuestions
                             {
                                 QuestionId = row.Field<long>("SURVEYQUESTIONID"),
                                 Question = row.Field<string>("SURVEYQUESTIONLONGDESC"),
                                 ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                                 CategoryType = row.Field<string>("SURVEYCATEGORYCODE"),
                                 QuestionCode = row.Field<string>("SURVEYQUESTIONLONGCODE"),
                                 IsRequired = row.Field<string>("IsRequired")
                             }).ToList();
                 return _SurveyQuestions;
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "GetQuestions" + " " + "Errormessage: " + ex.Message;
                MsgBox(strDescription, Constants.MessageBoxTitle);
            }
            // Reached only after an exception. It returns the list cached by an earlier successful
            // call, or null if none succeeded.
            return _SurveyQuestions;
        }

         /// <summary>
         /// Same status and CODE handling as GetQuestionsDataTable, applied to the survey control
         /// definitions. The table is returned whether or not a code was recognised.
         /// </summary>
         private DataTable GetSurveyActionControlsDataTable()
         {
             DataTable dtSurveyControls = null;
             int TotalChecks = 0;
             string str = string.Empty;
             try
             {
                 dtSurveyControls = surveryPresenter.getSurveyActionControls(ref str, ref TotalChecks, "MS-HRC-LOD-TLR", "*");
                 if ((dtSurveyControls != null) && (str == "Y"))
                 {
                     if (dtSurveyControls.Rows[0]["CODE"].ToString() == "FMA0003")
                     {
                         MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), Constants.MessageBoxTitle);
                     }
                     else if (dtSurveyControls.Rows[0]["CODE"].ToString() == "FMA9997")
                     {
                         MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), Constants.MessageBoxTitle);
                     }
                     else if (dtSurveyControls.Rows[0]["CODE"].ToString() == "FMA9999")
                     {
                         MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), Constants.MessageBoxTitle);
                     }
                     else if (dtSurveyControls.Rows[0]["CODE"].ToString() == "FMA0007")
                     {
                         MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), Constants.MessageBoxTitle);
                     }
                 }
             }
             catch (DataLayerCustomException dlcx)
             {
                 MsgBox(dlcx.Errormessage.ToString(), Constants.MessageBoxTitle);
             }
             catch (ServiceLayerCustomException slcx)
             {
                 MsgBox(slcx.Errormessage.ToString(), Constants.MessageBoxTitle);
             }
             catch (Exception ex)
             {
                 str = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "GetSurveyActionControlsDataTable" + " " + "Errormessage: " + ex.Message;
                 MsgBox(str, Constants.MessageBoxTitle);
             }
             return dtSurveyControls;
         }
        /// <summary>
        /// Builds _SurveyActionControls from the control rows. Null answer texts become empty in
        /// string concatenation, so "Yes" and "No" followed by three nulls give ControlValues
        /// "Yes,No,,,". Each entry therefore always has five comma-separated slots.
        /// </summary>
        private void GetSurveyActionControls()
        {
            string strDescription = string.Empty;
            try
            {
                dtSurveyControls = GetSurveyActionControlsDataTable();
                _SurveyActionControls = (from row in dtSurveyControls.AsEnumerable()
                                         select new SurveyActionControls
                                         {
                                             ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                                             ControlValues = row.Field<string>("ANSWERTEXT1") + ","
                                             + row.Field<string>("ANSWERTEXT2") + ","
                                             + row.Field<string>("ANSWERTEXT3") + ","
                                             + row.Field<string>("ANSWERTEXT4") + ","
                                             + row.Field<string>("ANSWERTEXT5"),
                                             CategoryType = row.Field<string>("SURVEYCATEGORYCODE")
                                         }).ToList();
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "GetSurveyActionControls" + " " + "Errormessage: " + ex.Message;
                MsgBox(strDescription, Constants.MessageBoxTitle);
            }
        }
        const int maxChkListItem = 4;
        private void CheckedRadioButton()
        {
        }
        private void thisToggleButton_OptionChanged(UCToogleButton sender, RadioButton radioButton, bool? checkedState)
        {
        }
        private void thisToggleButton_ResetButtonClick(UCToogleButton thisControl, object sender)
        {
        }
        private void thisRateControl_OptionChanged(RateList sender, RadioButton radioButton, bool? checkedState)
        {

        }
        #endregion

        #region Xaml form functions

        /// <summary>
        /// This handler and rbtnSurvey_Checked each collapse the other panel, so only one of
        /// freight or survey is visible at a time.
        /// </summary>
        private void rdbtnFright_Checked(object sender, RoutedEventArgs e)
        {
            stkPnlsurveyMain.Visibility = Visibility.Collapsed;
            stkPnlFreight.Visibility = Visibility.Visible;

        }

        private void rbtnSurvey_Checked(object sender, RoutedEventArgs e)
        {
            stkPnlFreight.Visibility = Visibility.Collapsed;
            stkPnlsurveyMain.Visibility = Visibility.Visible;
            // Substring(0, 3) needs _LocationNumber to have at least three characters. For "123.5"
            // the message names door "123".
            txtSoftMsg.Text = "The current Activity Status of Door " + _LocationNumber.Substring(0,3) + " is Soft Closed which prevents new Freight Bills from being added  to the Load Manifest.";

        }

        private void rbtnCheck_Checked(object sender, RoutedEventArgs e)
        {
           
        }

        private void rbtnRate_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        private void rbtnOpen_Checked(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region Get Data From Database by using Views       

        /// <summary>
        /// After any error row this sets the table to null once the matching message is shown.
        /// Callers get null both for errors and for the silent no-rows code, and a table only when
        /// the status is not "Y".
        /// </summary>
        private DataTable getManifestCubing()
        {
            DataTable dtManifestCubing = null;
            string strerrorCode = "";
            string strDescription = string.Empty;
            try
            {
                ManifestID = 24;
                dtManifestCubing = cubePresenter.getManifestCubing(ref strerrorCode, ManifestID);
                if ((dtManifestCubing != null) && (strerrorCode == "Y"))
                {
                    if (dtManifestCubing.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtManifestCubing.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        //Your search criteria has caused no rows to be returned by the system
                    }
                    else if (dtManifestCubing.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtManifestCubing.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtManifestCubing.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), Constants.MessageBoxTitle);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifestCubing.Rows[0]["HELPMESSAGE"].ToString(), Constants.MessageBoxTitle);
                    }
                    //set the datatble object to null so that the flow will not move to further lines of code
                    dtManifestCubing = null;
                }
            }
            catch (DataLayerCustomException dlcx)
            {
                // A data-layer error whose text contains "communication error" is shown as the
                // NETWORKERROR description, with the exception type name as the title.
                if (dlcx.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(dlcx.Errormessage.ToString(), Constants.MessageBoxTitle);
            }
            catch (ServiceLayerCustomException slcx)
            {
                MsgBox(slcx.Errormessage.ToString(), Constants.MessageBoxTitle);
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "getManifestCubing" + " " + "Errormessage: " + ex.Message;
                MsgBox(strDescription, Constants.MessageBoxTitle);
            }
            return dtManifestCubing;
        }
        /// <summary>
        /// Clear runs first so repeated calls leave exactly four sections, A through D in that
        /// order, instead of adding duplicates.
        /// </summary>
        private void CallCubicManifest()
        {
            lstCubicSection.Clear();
            lstCubicSection.Add(new CubicSection { Section = "A" });
            lstCubicSection.Add(new CubicSection { Section = "B" });
            lstCubicSection.Add(new CubicSection { Section = "C" });
            lstCubicSection.Add(new CubicSection { Section = "D" });
        }
        
        /// <summary>
        /// Fetches trailer specifications for the given length. Errors are handled as in
        /// getManifestCubing, so null is returned for every error row, including unknown codes,
        /// which show the HELPMESSAGE column.
        /// </summary>
        private DataTable getTrailerSpecsByLength(int Trllength)
        {           
            DataTable dtTrailerSpecs =  null;
            string strerrorCode = "";
            string strDescription = string.Empty;
            try
            {
                dtTrailerSpecs = cubePresenter.getTrailerSpecsByLength(ref strerrorCode, Trllength);
                if ((dtTrailerSpecs != null) && (strerrorCode == "Y"))
                {
                    if (dtTrailerSpecs.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtTrailerSpecs.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtTrailerSpecs.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtTrailerSpecs.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), Constants.MessageBoxTitle);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtTrailerSpecs.Rows[0]["HELPMESSAGE"].ToString(), Constants.MessageBoxTitle);
                    }
                    //set the datatble object to null so that the flow will not move to further lines of code
                    dtTrailerSpecs = null;
                }
            }
            catch (DataLayerCustomException dlcx)
            {
                if (dlcx.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(dlcx.Errormessage.ToString(), Constants.MessageBoxTitle);
            }
            catch (ServiceLayerCustomException slcx)
            {
                MsgBox(slcx.Errormessage.ToString(), Constants.MessageBoxTitle);
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "getTrailerSpecsByLength" + " " + "Errormessage: " + ex.Message;
                MsgBox(strDescription, Constants.MessageBoxTitle);
            }
            return dtTrailerSpecs;
        }
        #endregion

        #region Handle Window BackButton

        /// <summary>
        /// Back navigation guarded by CanGoBack, like the header and Cancel buttons.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Expects the clicked Image to sit in a StackPanel inside a Border. Any other nesting
        /// makes an `as` cast yield null and throws NullReferenceException. The Border receives the
        /// selected style and the image's Tag, so the Tag records which choice marked the item.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = this.FindResource("BorderSelectedCompltedItms") as Style;
                (((sender as Image).Parent as StackPanel).Parent as Border).Tag = (sender as Image).Tag;
            }
        }
        /// <summary>
        /// Counterpart of Image_MouseLeftButtonUp that restores the BorderDetailItems style.
        /// FindResource throws if either style key is missing from the resources.
        /// </summary>
        private void ImageUnCheck_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = this.FindResource("BorderDetailItems") as Style;
                (((sender as Image).Parent as StackPanel).Parent as Border).Tag = (sender as Image).Tag;
            }
        }
        /// <summary>
        /// Returns FinalSurveyCheckItems itself, not the ttFinallist copy. The temporary items are
        /// appended to it on every call, so two calls add them twice.
        /// </summary>
        public List<SurveyCheckItem> GetCheckedSelectedItem()
        {
            List<SurveyCheckItem> ttFinallist = new List<SurveyCheckItem>();
            FinalSurveyCheckItems.ForEach(p =>
            {
                ttFinallist.Add(p);
            }
            );

            //now add the temp final list items
            foreach (SurveyCheckItem item in tempFinalSurveyCheckItems)
            {
                FinalSurveyCheckItems.Add(item);
            }

            return FinalSurveyCheckItems;
        }

        /// <summary>
        /// Depth-first search in visual-tree order. Each child is tested before its own children
        /// are searched, so a matching direct child wins over a deeper match found earlier in the
        /// order. A leaf or a tree with no match returns null.
        /// </summary>
        T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;

            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parentElement, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    var result = FindFirstElementInVisualTree<T>(child);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }
        /// <summary>
        /// A null ItemsSource yields one null element and stops, so callers must allow a null row.
        /// Items whose row container has not been generated, for example rows scrolled out of view
        /// under virtualization, return null from ContainerFromItem and are skipped.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            if (null == itemsSource)
            {
                yield return null;
                yield break;
            }
            foreach (var item in itemsSource)
            {
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (null != row) yield return row;
            }
        }
        /// <summary>
        /// True when at least one entry in ManifestQueAns has this BillID. The Count check adds
        /// nothing beyond Any.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            var result = from QAM in ManifestQueAns.Cast<QuestionAnswerManifest>()
                         where QAM.BillID == BillID
                         select QAM;
            return (result.Any() && (result.Count() > 0));
        }
        /// <summary>
        /// Matches only when BillID, LOB, Lock and NA all compare equal as strings.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue)
        {
            var result = from QAM in ManifestQueAns.Cast<QuestionAnswerManifest>()
                         where QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue
                         select QAM;
            return (result.Any() && (result.Count() > 0));
        }
        /// <summary>
        /// Gives an index only for exactly one match. With entries for bill "A" at positions 0 and
        /// 3, a lookup of "A" returns -1, just as a missing bill does.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {
            var result = from QAM in ManifestQueAns.Cast<QuestionAnswerManifest>()
                         where QAM.BillID == BillID
                         select QAM;

            if (result.Any() && (result.Count() == 1))
                return ManifestQueAns.IndexOf(result.ElementAt(0));
            else
                return -1;
        }
        /// <summary>
        /// "Y" or "True" becomes true and anything else false. NA is computed after both columns
        /// are rewritten, so it reads their new values and is true only when neither flag is set.
        /// dtManifest must be assigned before this runs.
        /// </summary>
        private void FormatManifestDataTable()
        {
            foreach (DataRow row in dtManifest.Rows)
            {
                row["ISLEAVEONBOARD"] = (row["ISLEAVEONBOARD"] != null && (row["ISLEAVEONBOARD"].ToString() == "Y" || row["ISLEAVEONBOARD"].ToString() == "True")) ? true : false;
                row["ISLOCKED"] = (row["ISLOCKED"] != null && (row["ISLOCKED"].ToString() == "Y" || row["ISLOCKED"].ToString() == "True")) ? true : false;
                row["NA"] = ((row["ISLEAVEONBOARD"].ToString() == "False" && row["ISLOCKED"].ToString() == "False") ? true : false);
            }
        }
        /// <summary>
        /// Clears the label first so an old message does not linger. An empty searchType skips the
        /// query entirely.
        /// </summary>
        private void DisplayManifestHeader(string SearchCode, string searchType)
        {
            lblFriErrorMsg.Content = string.Empty;
            if (!string.IsNullOrEmpty(searchType))
            {
                string strDescription = string.Empty;
                try
                {
                    string strerrorCode = string.Empty;
                    //if this searchcode as a ".", dont send ".01" to the search
                    int position = SearchCode.Trim().IndexOf(".");
                    // Removes the dot and the one character after it from the trimmed code, so
                    // "123.5" becomes "123". A code without a dot is sent untrimmed.
                    string strSearchCode = (position == -1) ? SearchCode : SearchCode.Trim().Remove(position, 2);
                    DataTable dtManifest = manifestPresenter.searchManifest(ref strerrorCode, strSearchCode, searchType);
                    // Here "N" is the success status. Only the first row fills the header, and the
                    // ID column sets ManifestID for later reverse requests.
                    if (strerrorCode == "N")
                    {
                        txtDoor.Text = strSearchCode;
                        txtTlrID.Text = (dtManifest.Rows[0]["UNIT"] != null ? dtManifest.Rows[0]["UNIT"].ToString().Trim() : string.Empty);
                        txtManifestID.Text = (dtManifest.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dtManifest.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty);
                        txtBills.Text = (dtManifest.Rows[0]["TOTALBILLSLOADED"] != null ? dtManifest.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty);
                        txtUnits.Text = (dtManifest.Rows[0]["TOTALHUSLOADED"] != null ? dtManifest.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty);
                        // The N0 format adds group separators and drops decimals, so 31000 shows
                        // as "31,000" under an English culture.
                        txtWt.Text = (dtManifest.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dtManifest.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty);
                        ManifestID = (dtManifest.Rows[0]["ID"] != null ? Convert.ToInt32(dtManifest.Rows[0]["ID"].ToString().Trim()) : 0);
                        txtHeaderTitle.Text = dtManifest.Rows[0]["histLocationActivityCode"] != null ? dtManifest.Rows[0]["histLocationActivityCode"].ToString().Trim() : string.Empty;
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        // The two no-data codes write to the page label instead of opening a
                        // popup.
                        lblFriErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        lblFriErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"].ToString(), Constants.MessageBoxTitle);
                    }
                }
                catch (DataLayerCustomException dlcx)
                {
                    MsgBox(dlcx.Errormessage.ToString(), Constants.MessageBoxTitle);
                }
                catch (ServiceLayerCustomException slcx)
                {
                    MsgBox(slcx.Errormessage.ToString(), Constants.MessageBoxTitle);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "DisplayManifestHeader" + " " + "Errormessage: " + ex.Message;
                    MsgBox(strDescription, Constants.MessageBoxTitle);
                }
            }
            
        }
        /// <summary>
        /// Only values of eight or more characters without a dash are split after the third
        /// character, so "123456789" becomes "123-456789" while "1234567" and "123-4567" come back
        /// unchanged.
        /// </summary>
        private string MaskNos(string unMask)
        {
            //Converts 12345678 to 123-45678
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8 && !(unMask.Contains('-')))
                return (unMask.Substring(0, 3) + "-" + unMask.Substring(3));
            else
                return unMask;
        }
        /// <summary>
        /// The hyperlink's trimmed NavigateUri text is passed to frmFreightBill as its argument. A
        /// link with no URI or an empty one does nothing.
        /// </summary>
        void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = e.OriginalSource as Hyperlink;
            if (link != null && link.NavigateUri != null)
            {
                string strNavigateUrl = string.Empty;
                strNavigateUrl = link.NavigateUri.ToString().Trim();
                if (strNavigateUrl != string.Empty)
                {
                    frmFreightBill frmFreightBill = new frmFreightBill(strNavigateUrl);
                    NavigationService.Navigate(frmFreightBill);
                }
            }
        }
        #endregion

        #region Open button function

        /// <summary>
        /// The request is sent only after the popup, shown with YES and NO buttons, returns true.
        /// Success is recognised only by a null table together with status "N", which navigates to
        /// frmFrame.xaml. Any returned table is treated as an error row and matched on its CODE
        /// column.
        /// </summary>
        private void btnReverse_Click(object sender, RoutedEventArgs e)
        {
            DataTable dtReverseTrailer = null;
            String strErrorCode = "";
            lblErrorMsg.Content = string.Empty;
            string strDescription = string.Empty;
            string messageBodReverse = string.Empty;
            int overrideReasonCodeId = 0;
            if (MsgBox("Press YES to Reverse Soft Close of Trailer. " + txtTlrID.Text.ToString() + Environment.NewLine + "Warning:Reversing Soft Close will allow new Unlocked bills to be dropped to trailer", Constants.MessageBoxTitle, true, true))
            {
                try
                {
                    // The WaitCursor is disposed when the using block ends, which covers only the
                    // service call and not the message handling after it.
                    using (new WaitCursor())
                    {                        
                        // Sends the location id, the manifest id taken from the header and the
                        // location timestamp captured when this page was built, along with the
                        // fixed codes and flags shown.
                        dtReverseTrailer = surveryPresenter.ChangeTrailerActivity(ref strErrorCode, "MS-RVS-SFC-LOD", _locationid, "", "OSC-NONE", ManifestID, _LocationUpdatedTimestamp, "", 0, "N", "N", ref overrideReasonCodeId, ref messageBodReverse, "N", "N", "N", "N");
                    }
                    if ((dtReverseTrailer == null) && (strErrorCode == "N"))
                    {
                        //right now they want to go back to the frame page(Role Selection Screen)
                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));

                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0002")
                    {
                        // FMA0002 shows a fixed message instead of the ErrorCodes lookup used for
                        // the other known codes.
                        MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0008")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        //Your search criteria has caused no rows to be returned by the system
                        //You don't want to display a popup every time this situation happens.  It's a common
                        //DB response.  Just suppres it.
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0026")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA0054")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), Constants.MessageBoxTitle);
                    }
                    else if (dtReverseTrailer.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), Constants.MessageBoxTitle);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReverseTrailer.Rows[0]["HELPMESSAGE"].ToString(), Constants.MessageBoxTitle);
                    }
                }
                catch (DataLayerCustomException dlcx)
                {
                    MsgBox(dlcx.Errormessage.ToString(), Constants.MessageBoxTitle);
                }
                catch (ServiceLayerCustomException slcx)
                {
                    MsgBox(slcx.Errormessage.ToString(), Constants.MessageBoxTitle);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: " + Constants.ViewName + " " + "ClassType:" + this.GetType().Name + " " + "MethodName:" + "btnOpen_Click" + " " + "Errormessage: " + ex.Message;
                    MsgBox(strDescription, Constants.MessageBoxTitle);
                }
            }
        }
        #endregion
        #region MsgBox

        /// <summary>
        /// All dialogs on this page go through here. OkButton renames OK to YES, and the cancel
        /// button is always labelled NO but stays hidden unless DisplayCancelButton is true. The
        /// nullable ShowDialog result is cast to bool. Any exception, including a null result,
        /// returns false, which callers treat as a NO answer.
        /// </summary>
        public bool MsgBox(String DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp popUp = new frmAlertPopUp(DialogMsg, Title);
                popUp.Topmost = true;
                if (OkButton)
                    popUp.BtnOKText = "YES";
                popUp.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                    popUp.DisplayCancel = Visibility.Hidden;
                return (bool)popUp.ShowDialog();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
        #region Cancel Functions

        /// <summary>
        /// Leaves the page through the navigation journal without calling any presenter.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        #endregion

        #region Open Trailer MenuItems Action
        /// <summary>
        /// Only a left click opens the menu, anchored to the clicked image. The sender must be an
        /// Image with a ContextMenu, or a NullReferenceException follows.
        /// </summary>
        private void MenuItems_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Image img = sender as Image;
                ContextMenu cm = img.ContextMenu;
                cm.PlacementTarget = img;
                cm.IsOpen = true;
            }
        }
        #endregion
        #region Refresh Button
        /// <summary>
        /// Runs the same header query as the constructor, with the stored location number and door
        /// or bay, so the ManifestID and header fields are refreshed.
        /// </summary>
        private void Refresh_Loaded_btn_Click(object sender, RoutedEventArgs e)
        {
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        #endregion
    }
}
