/*
 * A dialog title-bar control that shows a title, a close button whose visibility can be switched,
 * and an event that passes on clicks of that button to the hosting window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScreenGamePad.EditMode {
    /// <summary>
    /// DialogHeader.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogHeader : UserControl {
        public event RoutedEventHandler OnCloseButtonClick;

        public DialogHeader() {
            InitializeComponent();
        }
        public string Title {
            set {
                this.TitleLabel.Content = value;
            }
            get {
                return this.TitleLabel.Content.ToString();
            }
        }
        public bool ShowCloseButton {
            set {
                if (value) {
                    this.Close_Button.Visibility = Visibility.Visible;
                } else {
                    // Hidden keeps the button's space in the layout, unlike Collapsed; the getter
                    // reports false for both Hidden and Collapsed.
                    this.Close_Button.Visibility = Visibility.Hidden;
                }
            }
            get {
                if(this.Close_Button.Visibility == Visibility.Visible) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// 閉じるボタン動作
        /// </summary>
        private void Close_Button_Click(object sender, RoutedEventArgs e) {
            // With no subscribers a click does nothing; subscribers receive the button as the
            // sender.
            if (OnCloseButtonClick != null) {
                OnCloseButtonClick(sender, e);
            }
        }
    }
}
