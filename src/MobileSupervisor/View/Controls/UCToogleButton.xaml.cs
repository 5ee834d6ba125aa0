/*
 * User control for one survey question: it shows the question text and a panel of radio buttons,
 * and turns clicks into its own events that pass the control itself. The constructor subscribes
 * empty handlers to each event, so raising them does not meet a null delegate while those handlers
 * remain. ResetValue clears the radio buttons and the answer stored on the SurveyActionQuestions
 * object held in Tag. SetSelectedRadioButton checks the first option whose content matches the
 * given text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MobileSupervisor.View.Controls
{
	/// <summary>
	/// Interaction logic for UCToogleButton.xaml
	/// </summary>
	public partial class UCToogleButton : UserControl
	{
		public delegate void OptionChangedEventHandler(UCToogleButton sender, RadioButton radioButton, bool? checkedState);

		public delegate void ButtonClickEventHandler(UCToogleButton thisControl, object sender);

		public delegate void ToogleButtonClickEventHandler(UCToogleButton thisControl, object sender);

		public event ButtonClickEventHandler ResetButtonClick;

		public event ToogleButtonClickEventHandler ToogleChanged;

		public event OptionChangedEventHandler OptionChanged;

		public View.Utility.SurveyActionQuestions SurveyActionQuestionsItem { get; set; }

		public string QuestionText { get => txtDisplaytext.Text; set => txtDisplaytext.Text = value; }

		public bool? CheckState { get; set; }

		public System.Collections.Generic.List<string> ToogleValues { get; set; }

		private bool isFirstClicked = true;

		public UCToogleButton()
		{
			InitializeComponent();
			// The empty self-subscriptions keep each event non-null. Button_Click and
			// tgButton_Click rely on this, since they invoke their events without a null check.
			OptionChanged += UCToogleButton_OptionChanged;
			ResetButtonClick += UCToogleButton_ResetButtonClick;
			ToogleChanged += UCToogleButton_ToogleChanged;
		}

		private void UCToogleButton_OptionChanged(UCToogleButton sender, RadioButton radioButton, bool? checkedState)
		{
		}

		private void UCToogleButton_ToogleChanged(UCToogleButton thisControl, object sender)
		{
		}

		private void UCToogleButton_ResetButtonClick(UCToogleButton thisControl, object sender)
		{
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			ResetButtonClick(this, sender);
		}

		private void tgButton_Click(object sender, RoutedEventArgs e)
		{
			if (isFirstClicked)
				isFirstClicked = false;
			ToogleChanged(this, sender);
		}

		public void ResetValue()
		{
			// Only RadioButton children are touched, and each is set to null, the indeterminate
			// state, rather than false. After the loop the answer on Tag is cleared. Tag must hold
			// a SurveyActionQuestions, or the as-cast yields null and that line throws.
			foreach (var item in stkPnlCheckButtons.Children)
			{
				if (item is RadioButton)
					(item as RadioButton).IsChecked = null;
			}
			(Tag as View.Utility.SurveyActionQuestions).AnswerValue = "";
		}

		private void RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			if (OptionChanged != null)
			{
				OptionChanged(this, sender as RadioButton, (sender as RadioButton).IsChecked);
			}
		}

		public void SetSelectedRadioButton(string text)
		{
			// Null or empty text leaves the current selection unchanged.
			if (string.IsNullOrEmpty(text))
				return;

			foreach (var item in stkPnlCheckButtons.Children)
			{
				if (item is RadioButton)
				{
					RadioButton rbItem = item as RadioButton;
					// Both sides are lowercased, so "Yes" matches "yes". The loop stops at the
					// first match, so later buttons with the same content are never checked.
					if (string.Equals(rbItem.Content.ToString().ToLower(), text.ToLower(), StringComparison.InvariantCulture))
					{
						rbItem.IsChecked = true;
						break;
					}
				}
			}
		}
	}
}
