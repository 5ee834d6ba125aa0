/*
 * Shows a flip-trailer form for the held trailer and submits the flip through the survey
 * presenter. The constructor loads template header and door profile details into labels, then
 * defaults the date, the time and the open-trailer check. Submit checks the date and time, calls
 * ChangeTrailerActivity with the values fixed at construction, and shows a success message or a
 * message chosen by the returned CODE. An hour/minute popup fills the time box, and the header,
 * footer and cancel buttons navigate away.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View;
using MobileSupervisor.View.Controls;
namespace DockSupervisor.View
{
	public partial class frmFlipTrailerTemplate : ITemplateview, IManifestView, ISurveyview
	{
		#region Global
		public HoldActive HoldActiveObj { get; set; }
		/// <summary>
		/// Reads the header panel's MainContent, so it is valid only after InitializeComponent has
		/// run.
		/// </summary>
		private TextBlock txtTemplate { get { return (TextBlock)hedearOpenUnloadPnl.MainContent; } }
		public string TemplateHeaderId { get; set; }
		private int ManifestID { get; set; }
		private int ManifestTransationID { get; set; }
		public bool Isclosed { get; set; }
		readonly TemplatePresenter _templatePresenter;
		private LoginType _logintype;
		readonly Alertpanel alrtPnlMain;
		private string SealNumber { get; set; }
		private string SealReasonCode { get; set; }
		readonly SurveyPresenter surveryPresenter;
		private string StrXML { get; set; }

		/// <summary>
		/// Write-only switch for the cancel button; when it is hidden, the submit button is moved
		/// toward the centre.
		/// </summary>
		public Visibility DisplayCancel
		{
			set
			{
				btnCancel.Visibility = value;
				// Only Hidden takes the first margin; Visible and Collapsed both keep the
				// left-shifted margin.
				btnSubmit.Margin = value == Visibility.Hidden ? new Thickness(109, 250, 100, 45) : new Thickness(33, 250, 157, 45);
			}
		}

		public LoginType objLoginType
		{
			// Creates an empty LoginType on first read while none is set, so this getter never
			// returns null.
			get { return _logintype ?? (_logintype = new LoginType()); }
			set { _logintype = value; }
		}

		/// <summary>
		/// The initializer is replaced by the constructor argument; a readonly field may still be
		/// assigned in the constructor.
		/// </summary>
		private readonly string _multipleDestinations = "N";
		#endregion Global
		#region construtor
		/// <summary>
		/// this is Constructor
		/// </summary>
		/// <param name="templateHeaderId"></param>
		/// <param name="objHoldActive"></param>
		/// <param name="manifestId"></param>
		/// <param name="manifestTransationId"></param>
        /// <param name="sealNumber"></param>
        /// <param name="sealReasonCode"></param>
        /// <param name="strXML"></param>
        /// <param name="multipleDestinations"></param>
        public frmFlipTrailerTemplate(string templateHeaderId, HoldActive objHoldActive, int manifestId, int manifestTransationId, string sealNumber, string sealReasonCode, string strXML, string multipleDestinations)
		{
			// Must run first: txtTemplate and every named control below come from the XAML it
			// loads.
			InitializeComponent();
            this.StrXML = strXML;
            ManifestID = manifestId;
			ManifestTransationID = manifestTransationId;
			_multipleDestinations = multipleDestinations;
			SealNumber = sealNumber;
            SealReasonCode = sealReasonCode;
            TemplateHeaderId = templateHeaderId;
			HoldActiveObj = objHoldActive;
			// HoldActiveObj must be assigned before this line and before getProfileDefinition,
			// which both read it.
			txtTemplate.Text = "Flip trailer "+HoldActiveObj.TrailerNumber;
			_templatePresenter = new TemplatePresenter(this);
			surveryPresenter = new SurveyPresenter(this);
			// If the application property is absent the cast yields null, and objLoginType then
			// falls back to a new LoginType.
			objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
			// Both loaders use _templatePresenter, so they have to follow its creation; their
			// failures are shown as messages and never stop construction.
			getTemplateHeader(templateHeaderId);
            getProfileDefinition(HoldActiveObj.atdoordefinitionid);
			alrtPnlMain = new Alertpanel();
			// The date picker text is only today's date; the time of day comes from txtCutTime.
			dtpckrTime.Text = DateTime.Now.ToShortDateString();
			footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
			hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;
			// Checked maps to autoCopyTimestamp "Y" in submit.
			chkOpenTrailer.IsChecked = true;
			Hours = DateTime.Now.Hour.ToString();
			// Minutes are not zero-padded, so at 9:05 the box shows "9:5".
			Minutes = DateTime.Now.Minute.ToString();
			txtCutTime.Text = Hours + ":" + Minutes;
		}
		#endregion constructor region ends here
		#region events
		/// <summary>
		/// On Click of submit button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSubmit_Click(object sender, RoutedEventArgs e)
		{
			// Marks the event handled; the touch and click handlers both reach the same submit.
			e.Handled = true;
			submit();
		}

		private void btnSubmit_TouchUp(object sender, TouchEventArgs e)
		{
			e.Handled = true;
			submit();
		}

		/// <summary>
		/// Returns true only when the dialog closes with a true result; a null result or any
		/// exception gives false.
		/// </summary>
		public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
		{
			try
			{
				var m = new frmAlertPopUp(DialogMsg, Title)
				{
					Topmost = true
				};
				if (OkButton)
				{
					m.BtnOKText = "YES";
				}
				// The NO text is always set, but the button stays hidden unless
				// DisplayCancelButton is true.
				m.BtnCancelText = "NO";
				if (!DisplayCancelButton)
				{
					m.DisplayCancel = Visibility.Hidden;
				}
				var dialogResult = m.ShowDialog();
				return dialogResult != null && dialogResult.Value;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void submit()
		{
			try {
				string errorLog = string.Empty;
				string autoCopyTimestamp;
				if (chkOpenTrailer.IsChecked == true)
				{
					autoCopyTimestamp = "Y";
				}
				else
				{
					autoCopyTimestamp = "N";
				}
				DateTime datestampb;
				// Conversion uses the current culture, and any text it cannot parse stops the
				// submit with a message.
				try
				{
					datestampb = Convert.ToDateTime(dtpckrTime.Text);
				}
				catch (Exception)
				{
					MsgBox("Please select valid date", "MobileSupervisor");
					return;
				}
				// Only an empty box is rejected here; the text is passed on as typed.
				if (txtCutTime.Text == "")
				{
					MsgBox("Please select valid time", "MobileSupervisor");
					return;
				}
				var time = txtCutTime.Text;
				var WhereID = string.Empty;
				var NewRecordID = 0;
				// The value from the constructor goes out as the new multiple-destinations flag,
				// while the current flag is the fixed "N" below.
				var newmultidestinations = _multipleDestinations;

				var multipleDestinations = "N";
				var changeDrop = "N";
				var useBilldate = "Y";
				var newActivity = "Y";

				// Passes the activity code and flags; NewRecordID and WhereID come back by ref,
				// and errorLog carries the status checked next.
				var ds = surveryPresenter.ChangeTrailerActivity(ref errorLog, "MS-CLS-UNL-TLR", HoldActiveObj.locationid,
					SealNumber, SealReasonCode, ManifestID, HoldActiveObj.LocationUpdatedTimestamp, StrXML, ManifestTransationID,
					newActivity, useBilldate, ref NewRecordID, ref WhereID, newmultidestinations, multipleDestinations,
					changeDrop, datestampb, time, TemplateHeaderId, autoCopyTimestamp, "N");
				// Success needs both a null table and errorLog equal to "N".
				if (ds == null && errorLog == "N")
				{
					// Navigation to the frame happens only when the message box returns true.
					if (MsgBox("Trailer flipped successfully.", "MobileSupervisor"))
					{
						NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
					}
				}
				else
				{
					// The message depends on CODE in the first row of the returned table.
					switch (ds.Rows[0]["CODE"].ToString())
					{
						case "FMA0003":
								MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
								break;
						case "FMA0004":
							MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
							break;
						case "FMA0027":
							// This code shows the server's help message instead of a local
							// description.
							MsgBox(ds.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
							break;
						case "FMA0053":
							MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
							break;
						case "FMA0052":
							MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
							break;
						case "FMA9995":
							MsgBox(ErrorCodes.GetErrorDescription("FMA9995"), "MobileSupervisor");
							break;
						case "FMA9997":
							MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
							break;
						case "FMA9999":
							MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
							break;
						case "FMA0113":
							// FMA0113 and FMA0281 show the DESCRIPTION column from the returned
							// row.
							MsgBox(ds.Rows[0]["DESCRIPTION"].ToString(), "MobileSupervisor");
							break;
						case "FMA0281":
							MsgBox(ds.Rows[0]["DESCRIPTION"].ToString(), "MobileSupervisor");
							// Only FMA0281 also leaves the form after the message.
							NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
							break;
						default:
							// Any other code shows the row's helpMessage text.
							MsgBox(ds.Rows[0]["helpMessage"].ToString(), "MobileSupervisor");
							break;
					}
				}
			}
			catch (DataLayerCustomException cx)
			{
				// Communication failures are replaced by the local NETWORKERROR description.
				if (cx.Errormessage.Contains("communication error"))
				{
					MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
				}
				else
				{
					MsgBox(cx.Errormessage, "MobileSupervisor");
				}
			}
			catch (ServiceLayerCustomException cx)
			{
				MsgBox(cx.Errormessage, "MobileSupervisor");
			}
			catch (Exception ex)
			{
				// Other exceptions are shown with the class name and the exception message.
				string strMessage = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name +
									" MethodName:BindManifestData" + " Errormessage: " + ex.Message;
				MsgBox(strMessage, "MobileSupervisor");
			}
		}

		/// <summary>
		/// get the General Information
		/// </summary>
		/// <param name="templateHeaderId"></param>
		private void getTemplateHeader(string templateHeaderId)
		{
			try
			{
				var errorLog = string.Empty;
				DataTable objDataTable = _templatePresenter.GetTemplateHeader(ref errorLog, templateHeaderId);
				// Trims every string column in every row before the labels read them.
				foreach (DataRow dro in objDataTable.Rows)
					foreach (DataColumn dc in objDataTable.Columns)
						if (dc.DataType == typeof(string))
							dro[dc] = dro[dc].ToString().Trim();

				// Only the first row is used; an empty table throws here and ends in the general
				// catch.
				lblDisplay.Content = objDataTable.Rows[0]["SHORTDESCRIPTION"].ToString();
				lblFlags.Content = objDataTable.Rows[0]["FLAGSSUMMARY"].ToString();
				lblLoadType.Content = objDataTable.Rows[0]["LOCATIONACTIVITYSHORTDESC"].ToString();
                // Leading zeros are removed, so "00412" shows as "412".
                lblDestination.Content = objDataTable.Rows[0]["DESTINATIONFACILITY"].ToString().TrimStart('0');
				lblActivity.Content = objDataTable.Rows[0]["LOCATIONACTIVITYCODE"].ToString();
				}
			catch (DataLayerCustomException cx)
			{
				if (cx.Errormessage.Contains("communication error"))
				{
					MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
				}
				else
				{
					MsgBox(cx.Errormessage, "MobileSupervisor");
				}
			}
			catch (ServiceLayerCustomException cx)
			{
				MsgBox(cx.Errormessage, "MobileSupervisor");
			}
			catch (Exception ex)
			{
				string strMessage = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name +
									" MethodName:BindManifestData" + " Errormessage: " + ex.Message;
				MsgBox(strMessage, "MobileSupervisor");
			}
		}

		private void getProfileDefinition(long DoorDefinitionId)
		{
			try
			{
				string errorLog = string.Empty;
				// Loads the profile for the door definition id taken from HoldActiveObj.
				DataTable objDataTable = _templatePresenter.getProfileDefinition(ref errorLog, DoorDefinitionId);
				foreach (DataRow dro in objDataTable.Rows)
					foreach (DataColumn dc in objDataTable.Columns)
						if (dc.DataType == typeof(string))
							dro[dc] = dro[dc].ToString().Trim();

				// Shows the PROFILEDEFSUNIT value from the first row.
				lblTrailer.Content = objDataTable.Rows[0]["PROFILEDEFSUNIT"].ToString();
			}
			catch (DataLayerCustomException cx)
			{
				if (cx.Errormessage.Contains("communication error"))
				{
					MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
				}
				else
				{
					MsgBox(cx.Errormessage, "MobileSupervisor");
				}
			}
			catch (ServiceLayerCustomException cx)
			{
				MsgBox(cx.Errormessage, "MobileSupervisor");
			}
			catch (Exception ex)
			{
				string strMessage = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name +
									" MethodName:BindManifestData" + " Errormessage: " + ex.Message;
				MsgBox(strMessage, "MobileSupervisor");
			}
		}

        private void hedearOpenUnloadPnl_OnButtonClick(Object sender, MouseButtonEventArgs e)
        {
            // Goes back only when the journal has an entry, otherwise nothing happens.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void footerUnload_ButtonMouseup(Object sender, MouseButtonEventArgs e)
        {
            // The footer goes to Role.xaml rather than back.
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Hours and Minutes hold the two halves of the time shown in txtCutTime.
        /// </summary>
        public string Hours { get; set; }
		public string Minutes { get; set; }
		/// <summary>
		/// Shared by the hour buttons: the button's content becomes the hour.
		/// </summary>
		private void button00_Click(object sender, RoutedEventArgs e)
		{
			Hours = ((Button)sender).Content.ToString();
			txtCutTime.Text = Hours + ":" + Minutes;
			// The popup closes after any two picks since focus, so two hour clicks also close it.
			counter++;
			if (counter == 2)
				Popup1.IsOpen = false;
		}

		private void Minbutton00_Click(object sender, RoutedEventArgs e)
		{
			Minutes = ((Button)sender).Content.ToString();
			txtCutTime.Text = Hours + ":" + Minutes;
			counter++;
			if (counter == 2)
				Popup1.IsOpen = false;
		}

		/// <summary>
		/// Counts popup button clicks since txtCutTime last got focus.
		/// </summary>
		int counter;
		private void txtCutTime_GotFocus(object sender, RoutedEventArgs e)
		{
			// Restarts the count so two more picks are needed before the popup closes.
			counter = 0;
			Popup1.IsOpen = true;
		}
		#endregion events
		/// <summary>
		/// Touch and click cancel both go back when the journal allows it.
		/// </summary>
		private void btnCancel_TouchUp(object sender, TouchEventArgs e)
		{
			e.Handled = true;
			if (NavigationService.CanGoBack)
			{
				NavigationService.GoBack();
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			if (NavigationService.CanGoBack)
			{
				NavigationService.GoBack();
			}
		}
	}
}
