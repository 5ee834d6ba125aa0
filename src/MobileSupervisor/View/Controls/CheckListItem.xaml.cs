/*
 * Wraps a list box (lstItem) in a user control that re-raises its selection change, and the
 * mouse-up of two borders (brdPrevious, brdNext), as its own events, so a host page can drive
 * paging and react to picks. Items come from either a list of strings or a list of
 * SurveyCheckItem; both feed the same ItemsSource, so the one set last wins. Handlers in the item
 * template swap a border style or a check image, and GetSelectedItem copies checked toggles into
 * the list box selection. IsInPaggingMode is the shared flag that keeps selection events quiet
 * while items are swapped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MobileSupervisor.View.Controls;
using Microsoft.Win32;
using MobileSupervisor.View;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using System.Windows.Threading;
using MobileSupervisor.View.Utility;

namespace MobileSupervisor.View.Controls
{
    /// <summary>
    /// Interaction logic for CheckListItem.xaml
    /// </summary>
    public partial class CheckListItem : UserControl
    {
        /// <summary>
        /// Backs DataSource, so the getter returns the same list that was handed to the list box.
        /// </summary>
        List<string> _DataSource;
        List<SurveyCheckItem> _surveyCheckItem;
        public CheckListItem()
        {
            InitializeComponent();
            // Each event gets an empty handler here. The Invoke calls in the forwarding handlers
            // then always have a target and need no null check, even when no host has subscribed.
            NextMouseup += new Nextdelegate(CheckListItem_NextMouseup);
            PreviousMouseup += new Previousdelegate(CheckListItem_PreviousMouseup);
            CurrentPageIndex = 0;
            SelectedIitemChanged += new SelectedItemdelegate(CheckListItem_SelectedIitemChanged);
        }
        public event SelectedItemdelegate SelectedIitemChanged;
        public event Previousdelegate PreviousMouseup;
        public event Nextdelegate NextMouseup;
        bool isChecked;
        /// <summary>
        /// Passes straight through to the inner list box; -1 means nothing is selected, as with any
        /// WPF Selector.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return lstItem.SelectedIndex;
            }
            set
            {
                lstItem.SelectedIndex = value;
            }
        }

        public object SelectedItem
        {
            get
            {
                return lstItem.SelectedItem;
            }
            set
            {
                lstItem.SelectedItem = value;
            }
        }
        
        /// <summary>
        /// Setting this replaces the list box items with plain strings. Unlike
        /// SurveyCheckItemDataSource, it leaves IsInPaggingMode alone, so any selection change
        /// caused by the swap is forwarded to SelectedIitemChanged.
        /// </summary>
        public List<string> DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                _DataSource = value;
                lstItem.ItemsSource = _DataSource;
            }
        }

        public List<SurveyCheckItem> SurveyCheckItemDataSource
        {
            get
            {
                return _surveyCheckItem;
            }
            set
            {
                _surveyCheckItem=value;
                
                // The flag stays raised while the new ItemsSource goes in. Replacing items can
                // clear the selection and raise SelectionChanged synchronously, and
                // lstItem_SelectionChanged then drops that event instead of forwarding it to the
                // host.
                IsInPaggingMode = true;
                lstItem.ItemsSource = _surveyCheckItem;
                IsInPaggingMode = false;
            }
        }

        private void lstItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsInPaggingMode)
                return;
            SelectedIitemChanged.Invoke(sender, e);
        }

        /// <summary>
        /// Public, so a caller can set it too; while it is true, no selection change reaches
        /// SelectedIitemChanged.
        /// </summary>
        public bool IsInPaggingMode
        {
            get;
            set;
        }
        public int CurrentPageIndex { get; set; }
        int currentPage = 1;

        /// <summary>
        /// Expects the Image to sit in a StackPanel inside a Border, and switches that Border's
        /// style by the image's Tag. The Tag text is trimmed and lowered, so " True " counts as
        /// true and picks BorderSelectedCompltedItms; anything else gets BorderCompltedItms. A
        /// sender that is not an Image only marks the event handled.
        /// </summary>
        private void Image_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
                if (!(sender is Image))
                {
                    e.Handled = true;
                    return;
                }
                Image image = (Image)sender;

                isChecked = (image.Tag.ToString().Trim().ToLowerInvariant() == "true") ? true : false;

                if (isChecked)
                {
                    (((sender as Image).Parent as StackPanel).Parent as Border).Style = this.FindResource("BorderSelectedCompltedItms") as Style;
                }
                else
                {
                    (((sender as Image).Parent as StackPanel).Parent as Border).Style = this.FindResource("BorderCompltedItms") as Style;
                }
        }


        private void CheckListItem_SelectedIitemChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void CheckListItem_PreviousMouseup(object sender, MouseButtonEventArgs e)
        {
        }

        private void CheckListItem_NextMouseup(object sender, MouseButtonEventArgs e)
        {
        }

        private void brdPrevious_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PreviousMouseup.Invoke(sender, e);
        }

        private void brdNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NextMouseup.Invoke(sender, e);
        }


        public delegate void SelectedItemdelegate(object sender, SelectionChangedEventArgs e);

        public delegate void Previousdelegate(object sender, MouseButtonEventArgs e);

        public delegate void Nextdelegate(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// Swaps the picture inside the toggle. When IsChecked is true after the click, the image
        /// loads Uncheck.png; otherwise it loads Check.png. The sender is expected to be a
        /// ToggleButton whose Content is an Image.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tglchecked = null;
            if (sender is ToggleButton)
            {
                tglchecked = sender as ToggleButton;
            }

            if (tglchecked.IsChecked == true)
            {
                (tglchecked.Content as Image).Source = BindImage("pack://application:,,,/Images/Uncheck.png");
                return;
            }               
            else
            {
                (tglchecked.Content as Image).Source = BindImage("pack://application:,,,/Images/Check.png");

            }
        }

        /// <summary>
        /// Exposes the list box generator so callers can map items to their ListBoxItem containers,
        /// as GetSelectedItem does.
        /// </summary>
        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return this.lstItem.ItemContainerGenerator; }
        }

        /// <summary>
        /// Copies checked toggles into the selection: each generated row whose first ToggleButton
        /// is checked is marked selected. Rows with no container yet are skipped, since
        /// ContainerFromIndex returns null for them. Unchecked toggles never clear a selection that
        /// is already there.
        /// </summary>
        public void GetSelectedItem()
        {
            int count = this.lstItem.Items.Count;
            for (int j = 0; j < count; j++)
            {
                ListBoxItem contentPresenter = lstItem.ItemContainerGenerator.ContainerFromIndex(j) as ListBoxItem;
                if (contentPresenter == null)
                    continue;
                var toggleButton = FindFirstElementInVisualTree<ToggleButton>(contentPresenter);
                if (toggleButton != null && toggleButton.IsChecked == true)
                {
                    contentPresenter.IsSelected = toggleButton.IsChecked.Value;
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree below parentElement. Each child is tested before
        /// its own subtree, so the first match in that order is returned, or null if there is none.
        /// </summary>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
            {
                return null;
            }

            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }

                // if the child does not match, continue with the depth-first search ...
                var item = FindFirstElementInVisualTree<T>(child);
                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts a pack URI string into an ImageSource through the same WPF converter used for
        /// image attributes in XAML.
        /// </summary>
        private ImageSource BindImage(string file)
        {
            ImageSourceConverter isConvert = new ImageSourceConverter();
            string strFile = file;
            return (ImageSource)isConvert.ConvertFromString(strFile);
        }

        /// <summary>
        /// Same image swap as ToggleButton_Click, run when the toggle becomes checked; since
        /// IsChecked is then true, it loads Uncheck.png.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tglchecked = null;
            if (sender is ToggleButton)
            {
                tglchecked = sender as ToggleButton;
            }
            if (tglchecked.IsChecked == true)
            {
                (tglchecked.Content as Image).Source = BindImage("pack://application:,,,/Images/Uncheck.png");
                return;
            }
            else
            {
                (tglchecked.Content as Image).Source = BindImage("pack://application:,,,/Images/Check.png");

            }
        }
    }

    /// <summary>
    /// Plain item type for SurveyCheckItemDataSource, with an ID, a display name and a selection
    /// flag.
    /// </summary>
    public class SurveyCheckItem
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
