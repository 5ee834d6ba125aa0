/*
 * Builds a message composer window that loads the profiles of the logged-in user's facility into a
 * searchable pick list. The user chooses a recipient, fills in a subject and body, and sends them
 * through MessagePresenter. The constructor loads profiles through BindList and GetProfiles. It
 * then binds their names to a hidden list box, which a TextSearchFilter narrows as txtSearch
 * changes. Picking a name stores its ID in ProfileID, which button1_Click passes to SendMessage.
 * Lost-focus handlers move focus from recipient to subject, body and send button, and caught
 * errors are shown through MsgBox.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using FilteredSearchOfListBox;
using MobileSupervisor.View;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmMessage.xaml
    /// </summary>
    public partial class frmMessage : Window, ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.IMessageview
    {

        MessagePresenter presenter;
        /// <summary>
        /// Created on first read when no login object is set, so callers never get null; BindList
        /// and button1_Click replace it with the one stored in the application properties.
        /// </summary>
        public LoginType objLoginType { get { if (_logintype == null)_logintype = new LoginType(); return _logintype; } set { _logintype = value; } }

        public DataTable dtprofiles { get; set; }
        private List<Profilelist> _profilelist = new List<Profilelist>();

        LoginType _logintype;
        string[] wordList;
        #region Constructors

        public frmMessage()
        {
            InitializeComponent();


            wordList = this.FindResource("WordList") as string[];
            BindList();
            // BindList must run first, since this array is built from the _profilelist it fills;
            // with no profiles the array is empty.
            wordList = _profilelist.Select(x => x.Name).ToArray();
            // The filter and the list box below both use this same array, so they share WPF's
            // default view of it and the box shows only the names the search text matches.
            var wordListFilter = new TextSearchFilter(CollectionViewSource.GetDefaultView(wordList), this.txtSearch);
            listbox1.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            listbox1.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            // Stays hidden until the search text changes, and is collapsed again once a name is
            // picked.
            listbox1.Visibility = Visibility.Hidden;
            listbox1.DataContext = wordList;
        }
        #endregion

        #region Globalization
        /// <summary>
        /// Stays 0 until a name is picked from the list; text typed straight into the To box does
        /// not change it.
        /// </summary>
        private long ProfileID = 0;
        /// <summary>
        /// Asks the presenter for the profiles of the login's facility with fixed paging and sort
        /// values; on any caught exception it shows a message and returns null, which BindList
        /// treats as no profiles.
        /// </summary>
        private DataTable GetProfiles()
        {
            DataTable dtprofile = null;
            string errormessage = "";
            int pgcnt = 0;
            string logMsg = string.Empty;
            try
            {
                presenter = new MessagePresenter(this);
                dtprofile = presenter.GetUserProfilesforTolist(ref errormessage, 1, 1000, "ID", "asc", ref pgcnt, "Y", 0, Convert.ToInt32(objLoginType.FacilityID), "C", "");
            }
            catch (DataLayerCustomException dlcex)
            {
                DataLayerCustomException(dlcex);
            }
            catch (ServiceLayerCustomException slcex)
            {
                MsgBox(slcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                logMsg = "ViewName: MobileSupervisor.View "
                       + "ClassType:" + this.GetType().Name
                       + " MethodName:btnPrev_Click "
                       + "Errormessage: " + ex.Message;
                MsgBox(logMsg, "MobileSupervisor", false, false);
            }
            return dtprofile;
        }
        private void DataLayerCustomException(DataLayerCustomException ex)
        {
            // A data layer error whose text contains "communication error" is shown as the
            // NETWORKERROR description; any other is shown with its own text.
            if (ex.Errormessage.Contains("communication error"))
                this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
            else
                this.MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
        }

        List<Profilelist> BindList()
        {


            // Takes the login from the application properties before GetProfiles reads its
            // FacilityID.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            dtprofiles = GetProfiles();
            if (dtprofiles == null)
                return _profilelist.ToList();
            // Each row maps PROFILENAME to Name and ID to ID, replacing any earlier list.
            _profilelist = dtprofiles.AsEnumerable()
                            .Select(row => new Profilelist
                            {
                                Name = row.Field<string>("PROFILENAME"),
                                ID = row.Field<long>("ID")
                            }).ToList();
            // The caller gets a separate list, while the field keeps the one the selection handler
            // searches.
            return _profilelist.ToList();

        }
        #endregion




        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // The presenter sets this to "N" on success and "Y" on failure; any other value leaves
            // the status label cleared.
            String _errormsg = "";
            label1.Content = string.Empty;
            try
            {
                objLoginType = (LoginType)Application.Current.Properties["objLoginType"];



                presenter = new MessagePresenter(this);
                // Checks To, then Subject, then Message, and reports only the first blank one;
                // nothing is sent until all three hold text.
                if (textBox2.Text == string.Empty)
                {
                    label1.Visibility = Visibility.Visible;
                    label1.Content = "To field cannot be blank.";
                }
                else if (textBox4.Text == string.Empty)
                {
                    label1.Visibility = Visibility.Visible;
                    label1.Content = "Subject field cannot be blank.";
                }
                else if (textBox3.Text == string.Empty)
                {
                    label1.Visibility = Visibility.Visible;
                    label1.Content = "Message field cannot be blank.";
                }
                else
                {
                    // ProfileID comes from the last list pick; a value outside int range makes
                    // Convert.ToInt32 throw OverflowException, which the general catch shows.
                    presenter.SendMessage(ref _errormsg, Convert.ToInt32(ProfileID), textBox4.Text, textBox3.Text);
                    if (_errormsg == "N")
                    {
                        label1.Visibility = Visibility.Visible;
                        label1.Content = "Message Sent!";
                    }
                    else if (_errormsg == "Y")
                    {
                        label1.Visibility = Visibility.Visible;
                        label1.Content = "Message Sent Failed!";
                    }
                }


            }
            catch (DataLayerCustomException da)
            {
                DataLayerCustomException(da);
            }
            catch (ServiceLayerCustomException se)
            {
                MsgBox(se.Errormessage, "ServiceLayerCustomException", false, false);
            }
            catch (Exception ex)
            {
                MsgBox(ex.Message, "Exception", false, false);
            }
        }


        #region items
        private void listbox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores a null or empty selection.
            if (listbox1.SelectedValue != null && listbox1.SelectedValue.ToString() != String.Empty)
            {
                this.textBox2.Text = listbox1.SelectedValue.ToString();
                // Clearing the search text can raise the TextChanged handlers that show the list,
                // which is why the list is collapsed only after this.
                txtSearch.Text = string.Empty;

                // The selected value is one of the Name strings taken from _profilelist, so the
                // object comparison finds that same entry.
                Profilelist objProfile = _profilelist.Find(pl => (object)pl.Name == listbox1.SelectedValue);
                ProfileID = objProfile.ID;
                listbox1.Visibility = Visibility.Collapsed;
            }

        }
        #endregion

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            listbox1.Visibility = Visibility.Visible;
        }

        private void txtSearch_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            listbox1.Visibility = Visibility.Visible;
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reopens the list on focus only when there is search text to filter by.
            if (txtSearch.Text != string.Empty)
            {
                listbox1.Visibility = Visibility.Visible;
            }
        }

        private void textBox2_LostFocus(object sender, RoutedEventArgs e)
        {
            // Moving on to the subject is one step in the focus chain that goes To, Subject,
            // Message, then the send button.
            textBox4.Focus();
        }

        /// <summary>
        /// The subject text last copied into the message body.
        /// </summary>
        private string copiedSubject = string.Empty;

        private void textBox4_LostFocus(object sender, RoutedEventArgs e)
        {
            textBox3.Focus();
            // Copies the subject into the message body while the body is empty or still holds the
            // last copied subject, so a body the user typed is kept.
            if (textBox3.Text == string.Empty || textBox3.Text == copiedSubject)
            {
                textBox3.Text = textBox4.Text.ToString();
                copiedSubject = textBox3.Text;
            }
        }

        private void textBox3_LostFocus(object sender, RoutedEventArgs e)
        {
            button1.Focus();
        }


        #region Alert helper
        /// <summary>
        /// Shows a modal alert and returns its dialog result, or false if showing it throws. The OK
        /// button reads YES only when OkButton is set; the Cancel button is labelled NO but stays
        /// hidden unless DisplayCancelButton is set.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {

            try
            {
                frmAlertPopUp alertmsg = new frmAlertPopUp(DialogMsg, Title);


                alertmsg.Topmost = true;
                if (OkButton)
                {
                    alertmsg.BtnOKText = "YES";
                }
                alertmsg.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                    alertmsg.DisplayCancel = Visibility.Hidden;
                // ShowDialog returns a nullable bool; a null result would make this cast throw,
                // which the catch turns into false.
                return (bool)alertmsg.ShowDialog();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs a profile name shown in the pick list with the ID sent as the message recipient.
    /// </summary>
    public class Profilelist
    {
        public string Name { get; set; }
        public long ID { get; set; }
    }
}
