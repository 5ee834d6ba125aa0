/*
 * Builds a seal number one key at a time in a keypad window. Each tapped Border's TextBlock label
 * is applied to the private text, and every changed value is passed to UpdateSealText. The touch
 * handler clears flag so that the mouse-up WPF raises for the same touch is skipped once, which
 * stops one press from adding a key twice. Closing is turned into hiding, so the window and its
 * text outlive "OK".
 */
namespace MobileSupervisor.View
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Application = System.Windows.Application;
    using MessageBox = System.Windows.MessageBox;
    using System.ComponentModel;

    /// <summary>
    /// Interaction logic for NumericKeyPad.xaml
    /// </summary>
    public partial class NumericKeyPad
    {
        public NumericKeyPad()
        {
            this.InitializeComponent();
        }
        public delegate void DelUpdateSealText(string text);
        public DelUpdateSealText UpdateSealText;
        /// <summary>
        /// Prompt value. Either handler swaps it for an empty string before applying the first key.
        /// </summary>
        private string text = "Varify Seal Number";
       /// <summary>
       /// Cleared by a touch-up and reset by the next mouse-up, which is then ignored.
       /// </summary>
       private bool flag = true;
       /// <summary>
       /// Resets to empty rather than to the prompt, and does not notify UpdateSealText.
       /// </summary>
       public void clearValue()
        {
            text = "";
        }
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (flag==true)
            {
                if (text == "Varify Seal Number")
                {
                    text = string.Empty;
                }

               
                Border border = sender as Border;
             
                TextBlock t = border.Child as TextBlock;
                // The key label picks the action: with text "12", "X" gives "1", and then "5"
                // gives "15".
                switch (t.Text)
                {
                    // DONE
                    case "OK":
                        this.Close();
                        break;
                    // DELETE 1 CHARACTER ONLY
                    case "X":
                        // On empty text "X" changes nothing and raises no update.
                        if (text.Length > 0)
                        {
                            text = text.Remove(text.Length - 1);
                            if (UpdateSealText != null)
                                UpdateSealText(text);
                        }

                        break;
                    default:
                        text += t.Text;
                        if (UpdateSealText != null)
                            UpdateSealText(text);
                        break;
                }
            }
            else
            {
                flag = true;
            }
          
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling and hiding keeps this instance, so a later Show resumes with the same
            // text.
            e.Cancel = true;
            Hide();
            base.OnClosing(e);
        }

        private void Border_TouchUp(object sender, TouchEventArgs e)
        {
            // Marks this press as handled so the promoted mouse-up skips it.
            flag = false;
            if(text == "Varify Seal Number")
            {
                text = string.Empty;
            }
            Border border = sender as Border;
            TextBlock t = border.Child as TextBlock;
            switch(t.Text)
            {
                case "OK":
                    this.Close();
                    break;
                case "X":
                    if (text.Length > 0)
                    {
                        text = text.Remove(text.Length - 1);
                        if (UpdateSealText != null)
                            UpdateSealText(text);
                    }
                    break;
                    
                default:
                    text += t.Text;
                    if (UpdateSealText != null)
                        UpdateSealText(text);
                    break;
            }

        }
    }
}
