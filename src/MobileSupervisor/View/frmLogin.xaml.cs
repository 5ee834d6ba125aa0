/*
 * Runs the login window: it fills in the saved username, shows a version and environment label,
 * passes the typed credentials to a login presenter, copies the returned session values onto a
 * shared LoginType object kept in application properties, and opens a navigation window on a role
 * page or the main frame. button1_Click follows the same path, but it hashes the password first,
 * skips SetPassword, and after navigating loads lookup tables into Container through the door,
 * location and template presenters. The constructor builds those three presenters once, with this
 * window as their view. A new login presenter is built on each click. Caught failures are reported
 * through MsgBox.
 */
namespace MobileSupervisor.View
{
    using System;
    using System.Data;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Reflection;
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using ZaltatecIT.ExceptionHelper;
    using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
    using ZaltatecIT.MobileSupervisor.Presenters;
    using ZaltatecIT.MobileSupervisor.Services.Entities;
    using View.CommonShared;

    /// <summary>
    /// Interaction logic for frmLogin.xaml
    /// </summary>
    public partial class frmLogin : Window, ILoginview, IDoorview, ITemplateview, ILocationview
    {
        /// <summary>
        /// Private Member variables for Login Presenter
        /// </summary>
        private LoginPresenter presenter;
        /// <summary>
        /// Backing field for objLoginType. It stays null until the getter first runs.
        /// </summary>
        private LoginType _logintype;
        /// <summary>
        /// The getter creates the object on first use and reuses it after that. Each login click
        /// therefore overwrites fields on the same instance, and that same instance is what gets
        /// stored in application properties.
        /// </summary>
        public LoginType objLoginType { get { if (_logintype == null) { _logintype = new LoginType(); } return _logintype; } set { _logintype = value; } }

        /// <summary>
        /// These three are built once in the constructor and are used only by the Bind methods that
        /// button1_Click calls after a successful login.
        /// </summary>
        private readonly DoorPresenter doorPresenter;
        private readonly LocationPresenter locationPresenter;
        private readonly TemplatePresenter templatePresenter;

        /// <summary>
        /// Constructor of the Window Login.
        /// Loads username in TextBox while Login
        /// </summary>
        public frmLogin()
        {
            // This must run before the lines below, because it creates txtUserName, txtPassword
            // and VerEnv, which they set.
            this.InitializeComponent();
            this.doorPresenter = new DoorPresenter(this);
            this.locationPresenter = new LocationPresenter(this);
            this.templatePresenter = new TemplatePresenter(this);
            // The name is read from the in-memory application properties, where checkBox1_Checked
            // puts it during this run. If no name was saved, the box starts empty.
            if (Application.Current.Properties["UserName"] != null)
            {
                this.txtUserName.Text = Application.Current.Properties["UserName"].ToString();
            }
            else
            {
                this.txtUserName.Text = string.Empty;
            }
            this.txtPassword.Password = string.Empty;
            SetVersionEnv();

        }

        private void SetVersionEnv()
        {
            string _verNumber = string.Empty;
            string _envName = string.Empty;
            _verNumber = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The configuration must contain this named connection string. If it is missing, the
            // indexer returns null and the next line throws from inside the constructor.
            string connectionString = (System.Configuration.ConfigurationManager.ConnectionStrings["DOCKAutomationConnection"].ConnectionString);

            // The checks run in order and the first match wins. If none match, the label stays
            // empty.
            if (connectionString.Contains("DEVELPDR") && connectionString.Contains("TFMAPGM"))
                _envName = "10";
            else if (connectionString.Contains("DEVELOPDR") && connectionString.Contains("FMADATA"))
                _envName = "20";
            else if (connectionString.Contains("CDOCQA"))
                _envName = "QA";
            else if (connectionString.Contains("CDOCP1"))
                _envName = "P1";

            VerEnv.Content = string.Format("{0}({1})", _verNumber, _envName);
        }


        /// <summary>
        /// Event triggered while Cancel button is clicked. Stores the recently used username in Isolated Storage area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            string errorMessage = string.Empty;
            try
            {
                // Opens the isolated storage store that belongs to the current user and this
                // assembly.
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
                // FileMode.Create replaces any earlier "isotest" content, so the file holds at
                // most the latest name. If no name was saved, the file is left empty.
                IsolatedStorageFileStream userStream = new IsolatedStorageFileStream("isotest", FileMode.Create, isoStore);
                StreamWriter userWriter = new StreamWriter(userStream);
                if (Application.Current.Properties["UserName"] != null)
                {
                    userWriter.WriteLine(Application.Current.Properties["UserName"].ToString());
                }
                userWriter.Flush();
                // Closing the writer also closes the isolated storage stream under it. The window
                // closes only after the write succeeds. On a SecurityException the message is
                // shown and the window stays open.
                userWriter.Close();
                this.Close();
            }
            catch (SecurityException ex)
            {
                errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:btnCancel_Click Errormessage: {1}",
                    this.GetType().Name,
                    ex.Message);
                MsgBox(errorMessage, "Exception");
            }
        }

        /// <summary>
        /// Event triggered while Login button is clicked. Validates the username and password, authenticates the validity and navigates to the Main Page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            DataTable userdetails = null;
            string errorMessage = string.Empty;
            string err = "";
            string _roleflag = "";
            int failedAttempts = 0;
            try
            {
                // The credentials are put on objLoginType before the presenter is built, because
                // the presenter receives this window as its view.
                objLoginType.Operatorid = this.txtUserName.Text;
                objLoginType.Password = this.txtPassword.Password;
                this.presenter = new LoginPresenter(this);
                // The code treats an err value of "N" as success. _roleflag then picks the page to
                // open. On failure, the first row's CODE column carries the error code.
                userdetails = this.presenter.Login("Y", out err, out _roleflag, "<IP_Address>10.17.3.199</IP_Address>", out failedAttempts);
                if (err == "N")
                {
                    // A DBNull value is not null, so these checks only guard a missing value
                    // object. The session row holds no database nulls in these columns.
                    objLoginType.ProfileID = userdetails.Rows[0]["ProfileID"] != null ? Convert.ToInt32(userdetails.Rows[0]["ProfileID"]) : -1;
                    objLoginType.ProfileRoleID = userdetails.Rows[0]["ProfileRoleID"] != null ? Convert.ToInt32(userdetails.Rows[0]["ProfileRoleID"]) : -1;
                    // Sessionid is kept as the text of the ID column, not converted to a number.
                    objLoginType.Sessionid = userdetails.Rows[0]["ID"].ToString();
                    objLoginType.PinNumber = userdetails.Rows[0]["PinNumber"] != null ? Convert.ToInt32(userdetails.Rows[0]["PinNumber"]) : -1;
                    objLoginType.RoleID = userdetails.Rows[0]["RoleID"] != null ? Convert.ToInt64(userdetails.Rows[0]["RoleID"]) : -1;
                    objLoginType.FacilityID = userdetails.Rows[0]["FacilityID"] != null ? Convert.ToInt64(userdetails.Rows[0]["FacilityID"]) : -1;
                    objLoginType.RegionID = userdetails.Rows[0]["RegionID"] != null ? Convert.ToInt64(userdetails.Rows[0]["RegionID"]) : -1;
                    objLoginType.ShiftID = userdetails.Rows[0]["ShiftID"] != null ? Convert.ToInt64(userdetails.Rows[0]["ShiftID"]) : -1;
                    objLoginType.FacilityName = userdetails.Rows[0]["FACILITYDSPNAME"].ToString().Trim();
                    // The object is stored by reference, so later changes to its fields, such as
                    // the hashed password set below, are seen through this key as well.
                    Application.Current.Properties["objLoginType"] = objLoginType;
                    // The window takes this window's size but opens maximized.
                    NavigationWindow owindow = new NavigationWindow()
                    {
                        Height = this.Height,
                        Width = this.Width,
                        WindowState = System.Windows.WindowState.Maximized
                    };
                    // The navigation window is shown and this window hidden only when a page is
                    // navigated to.
                    // The hash replaces the typed password on the shared session object before
                    // SetPassword runs, so SetPassword works from the hashed value.
                    objLoginType.Password = View.CommonShared.CommonMethods.GetSHA512(txtPassword.Password);
                    // Navigation depends on the second err value: if SetPassword does not return
                    // "N", the new window is not shown and this window stays open.
                    this.presenter.SetPassword(out err);
                    if (err == "N")
                    {
                        // A flag of "Y" navigates to a frmRole page object. A flag of "N" loads
                        // frmFrame.xaml through a relative URI. Any other flag opens nothing, and
                        // the IsVisible check below then closes the unused window.
                        if (_roleflag == "Y")
                        {
                            owindow.Show();
                            this.Hide();
                            owindow.Navigate(new frmRole());
                        }
                        else if (_roleflag == "N")
                        {
                            owindow.Show();
                            this.Hide();
                            owindow.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                        }
                    }
                    // A navigation window that was never shown is closed, so it does not keep the
                    // application running after this window is closed.
                    if (!owindow.IsVisible)
                    {
                        owindow.Close();
                    }
                }
                else
                {
                    // Only the first row's CODE is tested. For example, "FMA0058" shows the
                    // description that ErrorCodes holds for that code. A code not in this list
                    // shows no message, and the login window stays as it was.
                    if (userdetails.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0057")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0057"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0058")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0058"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0059")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0059"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0060")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0060"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0063")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0063"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0064")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0064"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0066")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0066"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                }
            }
            catch (DataLayerCustomException exp)
            {
                // A data layer message that contains "communication error" is swapped for the
                // generic network description. Any other message is shown as it is.
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "ServiceLayerCustomException");
            }
            catch (Exception exp)
            {
                // Produces, for example, "ViewName: MobileSupervisor.View ClassType:frmLogin
                // MethodName:btnLogIn_Click Errormessage: <exception text>".
                errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:btnLogIn_Click Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "Exception");
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            DataTable userdetails = null;
            string errorMessage = string.Empty;
            string err = "";
            string _roleflag = "";
            int failedAttempts = 0;
            try
            {
                objLoginType.Operatorid = this.txtUserName.Text;
                // Here the hash is set before Login is called, so the presenter sees only the
                // hashed value. This path never calls SetPassword.
                objLoginType.Password = View.CommonShared.CommonMethods.GetSHA512(txtPassword.Password); ;
                this.presenter = new LoginPresenter(this);
                userdetails = this.presenter.Login("Y", out err, out _roleflag, "<IP_Address>10.17.3.199</IP_Address>", out failedAttempts);
                if (err == "N")
                {
                    objLoginType.ProfileID = userdetails.Rows[0]["ProfileID"] != null ? Convert.ToInt32(userdetails.Rows[0]["ProfileID"]) : -1;
                    objLoginType.ProfileRoleID = userdetails.Rows[0]["ProfileRoleID"] != null ? Convert.ToInt32(userdetails.Rows[0]["ProfileRoleID"]) : -1;
                    objLoginType.Sessionid = userdetails.Rows[0]["ID"].ToString();
                    objLoginType.PinNumber = userdetails.Rows[0]["PinNumber"] != null ? Convert.ToInt32(userdetails.Rows[0]["PinNumber"]) : -1;
                    objLoginType.RoleID = userdetails.Rows[0]["RoleID"] != null ? Convert.ToInt64(userdetails.Rows[0]["RoleID"]) : -1;
                    objLoginType.FacilityID = userdetails.Rows[0]["FacilityID"] != null ? Convert.ToInt64(userdetails.Rows[0]["FacilityID"]) : -1;
                    objLoginType.RegionID = userdetails.Rows[0]["RegionID"] != null ? Convert.ToInt64(userdetails.Rows[0]["RegionID"]) : -1;
                    objLoginType.ShiftID = userdetails.Rows[0]["ShiftID"] != null ? Convert.ToInt64(userdetails.Rows[0]["ShiftID"]) : -1;
                    objLoginType.FacilityName = userdetails.Rows[0]["FACILITYDSPNAME"].ToString().Trim();
                    // FacilityNumber is filled only on this path. btnLogin_Click leaves it unset.
                    objLoginType.FacilityNumber = userdetails.Rows[0]["FACILITYNUMBER"].ToString().Trim();
                    Application.Current.Properties["objLoginType"] = objLoginType;
                    NavigationWindow owindow = new NavigationWindow()
                    {
                        Height = this.Height,
                        Width = this.Width,
                        WindowState = System.Windows.WindowState.Maximized
                    };
                    // The window is shown before the role flag is tested, so it stays shown even
                    // when the flag is neither "Y" nor "N".
                    owindow.Show();
                    if (_roleflag == "Y")
                    {
                        this.Hide();
                        owindow.Navigate(new frmRole());
                        // Removing the window style after navigation takes away the title bar and
                        // borders of the maximized window.
                        owindow.WindowStyle = WindowStyle.None;
                    }
                    else if (_roleflag == "N")
                    {
                        this.Hide();
                        owindow.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                        owindow.WindowStyle = WindowStyle.None;
                    }

                    // The lookups are fetched on the same click, after navigation. Each Bind
                    // method returns null after showing its message when the fetch fails, so any
                    // Container entry can be null.
                    Container.DtEquipmentCategories = BindEquipmentCategories();
                    // The same presenter call with the definitions "LOAD" and "STRIP" yields two
                    // separate status lists.
                    Container.DtUnitStatusDropForLoad = BindUnitStatusDrop("LOAD");
                    Container.DtUnitStatusDropForUnload = BindUnitStatusDrop("STRIP");
                    Container.DtLoadTypes = BindLoadTypes();
                    Container.DtLocationActivitiesDrop = BindLocationActivitiesDrop();
                    Container.DtTemplateScopesDrop = BindTemplateScopesDrop();
                    Container.DtTrailerTypesDrop = BindTrailerTypesDrop();
                }
                else
                {
                    // FMA0004 is tested in its own if, and a new chain starts below it. In that
                    // chain FMA9997 shows the fixed text "Record Lock Error!" rather than a
                    // looked-up description.
                    if (userdetails.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                    }
                    if (userdetails.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        this.MsgBox("Record Lock Error!", "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0057")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0057"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0058")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0058"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0059")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0059"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0060")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0060"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0063")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0063"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0064")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0064"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA0066")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0066"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (userdetails.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                }
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "ServiceLayerCustomException");
            }
            catch (Exception exp)
            {
                errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:btnLogIn_Click Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "Exception");
            }
        }

        private DataTable BindTemplateScopesDrop()
        {
            DataTable dt = null;
            try
            {
                // The presenter's table is returned unchanged. On any caught failure a message is
                // shown and null is returned.
                dt = this.templatePresenter.getTemplateScopesDrop();
                return dt;
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
                return dt;
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
                return dt;
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindTemplateScopesDrop Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "MobileSupervisor");
                return dt;
            }
        }

        private DataTable BindLoadTypes()
        {
            DataTable dt = null;
            try
            {
                dt = this.templatePresenter.getLoadTypes();
                // Every string cell in every row is trimmed in place. A DBNull cell turns into an
                // empty string, because DBNull.ToString returns "".
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.DataType == typeof(string))
                        {
                            dr[dc] = dr[dc].ToString().Trim();
                        }
                    }
                }
                // An "ALL" row with CODE "*" is put at index 0, and its other columns keep the
                // defaults from NewRow. Example: codes "A","B" become "*","A","B". If the
                // presenter returns null, the loop above throws and the general catch returns
                // null.
                DataRow allRow = dt.NewRow();
                allRow["LONGDESCRIPTION"] = "ALL";
                allRow["CODE"] = "*";
                dt.Rows.InsertAt(allRow, 0);
                return dt;
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
                return dt;
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
                return dt;
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindLoadTypes Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "MobileSupervisor");
                return dt;
            }
        }

        private DataTable BindLocationActivitiesDrop()
        {
            DataTable dt = null;
            try
            {
                dt = this.locationPresenter.GetLocationActivitiesDrop();
                // A row with CODE "ALL" is added at the top and no other column is set. Rows from
                // the presenter are left untrimmed.
                DataRow dr = dt.NewRow();
                dr["CODE"] = "ALL";
                dt.Rows.InsertAt(dr, 0);
                return dt;
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
                return dt;
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
                return dt;
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindLoadTypes Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "MobileSupervisor");
                return dt;
            }
        }

        private DataTable BindTrailerTypesDrop()
        {
            DataTable dt = null;
            try
            {
                // The location presenter's table is returned unchanged. A caught failure shows a
                // message and yields null.
                dt = this.locationPresenter.GetTrailerTypesDrop();
                return dt;
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
                return dt;
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
                return dt;
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindTrailerTypesDrop Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "MobileSupervisor");
                return dt;
            }
        }

        private DataTable BindUnitStatusDrop(string definition)
        {
            DataTable dt = null;
            try
            {
                // The definition is passed straight through to the presenter. button1_Click calls
                // this with "LOAD" and "STRIP".
                dt = this.doorPresenter.GetUnitStatusDrop(definition);
                return dt;
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
                return dt;
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
                return dt;
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindUnitStatusDrop Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "MobileSupervisor");
                return dt;
            }
        }

        /// <summary>
        /// Event triggered while Reset button is clicked. Clears the password and the username.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Only the two boxes are cleared. The username saved in application properties is
            // kept, so a newly built login window fills it in again.
            this.txtPassword.Password = string.Empty;
            this.txtUserName.Text = string.Empty;
        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            // This runs only when the box becomes checked, so the name stored is the text at that
            // moment. Edits made later are not saved unless the box is checked again.
            string username = this.txtUserName.Text.Trim();
            Application.Current.Properties["UserName"] = username;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private DataTable BindEquipmentCategories()
        {
            DataTable dt = null;
            try
            {
                // The door presenter's table is returned unchanged. A caught failure shows a
                // message and returns null.
                dt = this.doorPresenter.GetEquipmentCategories();
                return dt;
            }
            catch (DataLayerCustomException exp)
            {
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
                return dt;
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
                return dt;
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format(
                    "ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindEquipmentCategories Errormessage: {1}",
                    this.GetType().Name,
                    exp.Message);
                this.MsgBox(errorMessage, "MobileSupervisor");
                return dt;
            }
        }

        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            // ShowDialog blocks until the popup closes. Callers in this window discard the result
            // it returns.
            frmAlertPopUp msgwin = new frmAlertPopUp(DialogMsg, title);
            if (OkButton == true)
                msgwin.BtnOKText = "YES";
            msgwin.BtnCancelText = "NO";
            if (DisplayCancelButton == false) msgwin.DisplayCancel = Visibility.Hidden;
            return msgwin.ShowDialog().Value;
        }
    }
}
