/*
 * Header user control that hosts any content through the MainContent dependency property. It
 * reports a left mouse release on its back element through OnButtonClick. The constructor
 * subscribes an empty handler, and btnback_MouseLeftButtonUp forwards the original sender and
 * event args unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MobileSupervisor.View.Controls
{
	/// <summary>
	/// Interaction logic for WindowHeaderPanel.xaml
	/// </summary>
	public partial class WindowHeaderPanel : UserControl
	{
		public delegate void ClickOnButton(object sender, MouseButtonEventArgs e);

		public event ClickOnButton OnButtonClick;

		/// <summary>
		/// Registered without metadata, so MainContent has no default value and stays null until
		/// XAML or code sets it.
		/// </summary>
		public static readonly DependencyProperty MainContentProperty =
			DependencyProperty.Register("MainContent", typeof(object), typeof(WindowHeaderPanel));

		public object MainContent
		{
			get { return GetValue(MainContentProperty); }
			set { SetValue(MainContentProperty, value); }
		}

		public WindowHeaderPanel()
		{
			InitializeComponent();
			OnButtonClick += WindowHeaderPanel_OnButtonClick;
		}

		private void WindowHeaderPanel_OnButtonClick(object sender, MouseButtonEventArgs e)
		{
		}

		private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OnButtonClick?.Invoke(sender, e);
		}
	}
}
