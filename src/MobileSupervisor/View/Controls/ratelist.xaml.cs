/*
 * Builds a horizontal row of rating radio buttons, one per string in RadioButtonValues, followed
 * by a Reset button. Each check is reported through OptionChanged with the control, the button and
 * its checked state. Setting RadioButtonValues rebuilds the panel. SetSelectedRadioButton checks a
 * button by its text, which also raises OptionChanged. Reset clears every button and empties
 * AnswerValue on the SurveyActionQuestions held in Tag, so Tag must hold one before Reset is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using MobileSupervisor.View.Controls;
using System.ComponentModel;
using Microsoft.Win32;
using MobileSupervisor.View;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using System.Windows.Threading;
using MobileSupervisor.View.Utility;

namespace MobileSupervisor.View.Controls
{
    /// <summary>
    /// Interaction logic for RateList.xaml
    /// </summary>
    public partial class RateList : UserControl
    {
        List<RateItem> _surveyCheckItem;

        /// <summary>
        /// Starts as an empty list, so the getter returns a list even before any values are set.
        /// </summary>
        List<string> _RadioButtonValues = new List<string>();
        public SurveyActionQuestions SurveyActionQuestionsItem { get; set; }

        public RateList()
        {
            InitializeComponent();
        }
        public event OptionChangedEventHandler OptionChanged;

        public delegate void OptionChangedEventHandler(RateList sender, RadioButton radioButton, bool? checkedState);

        public string QuestionText
        {
            get
            {
                return txtDisName.Text;
            }
            set
            {
                txtDisName.Text = value;
            }
        }

        public string SelectedText { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>
        /// Stored as given; setting it does not touch the radio buttons.
        /// </summary>
        public List<RateItem> RateItemDataSource
        {
            get
            {
                return _surveyCheckItem;
            }
            set
            {
                _surveyCheckItem = value;
            }
        }

        public List<string> RadioButtonValues
        {
            get
            {
                return _RadioButtonValues;
            }
            set
            {
                // Assigning a list rebuilds the buttons at once. The value must not be null, since
                // LoadRadioButtons reads its Count.
                _RadioButtonValues = value;

                LoadRadioButtons(_RadioButtonValues);
            }
        }
       
        /// <summary>
        /// Clears the panel first, so repeated calls replace the buttons rather than append to
        /// them. With an empty list the panel stays empty and no Reset button is added. The buttons
        /// have no GroupName, so WPF groups them by their shared parent panel and only one can be
        /// checked at a time.
        /// </summary>
        public void LoadRadioButtons(List<string> buttonValues)
        {
            wrPnlRateButtons.Children.Clear();
            if (buttonValues.Count > 0)
            {
                foreach (var item in buttonValues.Select((Value, Index) => new { Value, Index }))
                {
                    Style style;

                    //apply style to radio button with respect to its position, orientation will be always horizantal.
                    if (item.Index == 0)
                    {
                        style = (Style)this.FindResource("MyRadioRateLeft");
                    }
                    else if (buttonValues.Count - (1 + item.Index) == 0)
                    {
                        style = (Style)this.FindResource("MyRadioRateRight");
                    }
                    else
                    {
                        style = (Style)this.FindResource("MyRadioRateCenter");
                    }

                    // Content is trimmed, and this trimmed text is what SetSelectedRadioButton
                    // later compares against.
                    RadioButton Rb = new RadioButton
                    {
                        Content = item.Value.Trim(),
                        Style = style,
                        Width = 80
                    };
                    Rb.Checked += new RoutedEventHandler(RadioButton_Checked);
                    wrPnlRateButtons.Children.Add(Rb);
                }

                // Reset is added after all radio buttons, so it sits at the end of the wrap panel.
                Button btnReset = new Button()
                {
                    Content = "Reset",
                };
                btnReset.Click += btnReset_Click;
                Style resetButtonStyle = (Style)this.FindResource("ResetButton");
                btnReset.Style = resetButtonStyle;
                wrPnlRateButtons.Children.Add(btnReset);
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetValue();
        }

        /// <summary>
        /// Only Checked is wired, so OptionChanged reports a button becoming checked, with
        /// checkedState true. When another button is picked, it fires only for the newly checked
        /// one.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (OptionChanged != null)
                OptionChanged(this, sender as RadioButton, (sender as RadioButton).IsChecked);
        }
        /// <summary>
        /// Checks the first radio button whose content matches text, ignoring case because both
        /// sides are lowered. Null or empty text, or no match, leaves the buttons unchanged.
        /// Setting IsChecked in code runs RadioButton_Checked, so OptionChanged fires as for a
        /// click, unless that button was already checked.
        /// </summary>
        public void SetSelectedRadioButton(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            foreach (var item in wrPnlRateButtons.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = (item as RadioButton);

                    if (string.Equals(rb.Content.ToString().ToLower(), text.ToLower(), StringComparison.InvariantCulture))
                    {
                        rb.IsChecked = true;
                        break;
                    }

                }
            }
        }
        /// <summary>
        /// Sets every radio button to null, the indeterminate state. That raises Indeterminate
        /// rather than Checked, so OptionChanged is not raised; the answer is then cleared directly
        /// on the Tag object.
        /// </summary>
        private void ResetValue() 
        {
            foreach (var item in wrPnlRateButtons.Children)
            {
                if (item is RadioButton)
                {
                        (item as RadioButton).IsChecked = null;
                }
            }
            (this.Tag as SurveyActionQuestions).AnswerValue = "";
        }
    }

    /// <summary>
    /// Item type for RateItemDataSource: an ID with a display name.
    /// </summary>
    public class RateItem
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
    }
}
