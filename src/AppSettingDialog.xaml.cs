/*
 * A settings dialog that edits the main window's shared AppSetting in place. Choosing a language
 * in the combo box writes the enum and applies the culture at once. Closing only hides the window,
 * so the same instance can be shown again. initialize must be called before showing it, to load
 * the current values into the controls.
 */
using System;
using System.Windows;

namespace ScreenGamePad
{
    public partial class AppSettingDialog : Window
    {
        private MainWindow mainWindow;
        private AppSetting appSetting;
        /// <summary>
        /// Set while initialize writes control values, so that SelectionChanged does not treat them
        /// as user edits.
        /// </summary>
        private Boolean isCtrlValueInitializing;
        private Size defaultWndSize;

        public AppSettingDialog(MainWindow _mainWindow)
        {
            InitializeComponent();

            mainWindow = _mainWindow;
            appSetting = _mainWindow.appSetting;

            this.MouseLeftButtonDown += (sender, e) =>
            {
                if (e.ButtonState != System.Windows.Input.MouseButtonState.Pressed)
                    return;
                DragMove();
            };
            DialogHeader.OnCloseButtonClick += (sender, e) =>
            {
                this.Hide();
            };

            defaultWndSize = new Size(Width, Height);
            // Restores the initial size on every left button release, which keeps the window at
            // its design size.
            PreviewMouseLeftButtonUp += (sender, e) =>
            {
                Width = defaultWndSize.Width;
                Height = defaultWndSize.Height;
            };

            Button_Close.Click += (sender, e) =>
            {
                Hide();
            };
         
            ComboBox_Language.SelectionChanged += (sender, e) =>
            {
                int idx;

                if (isCtrlValueInitializing)
                    return;

                idx = ComboBox_Language.SelectedIndex;
                appSetting.language = (AppSetting.AppLanguage)idx;
                appSetting.applyAppLanguage();
            };
        }

        /// <summary>
        /// Cancels the close and hides the window instead, so the object stays usable after the
        /// user closes it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }


        public void initialize()
        {
            isCtrlValueInitializing = true;

            ComboBox_Language.SelectedIndex = (int)appSetting.language;
           
            isCtrlValueInitializing = false;
        }
    }
}
