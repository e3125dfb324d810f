/*
 * A tool window that edits the overall layout and the edit-mode background and applies each change
 * as soon as a control changes. The constructor wires each control to write straight into the main
 * grid, the edit-mode plate or the shared AppSetting. initialize copies the current values back
 * into the controls, guarded by a flag so those writes do not re-run the handlers. Closing only
 * hides the window, so the same instance and its handlers are reused each time it is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ScreenGamePad.Buttons;
using ScreenGamePad.CommonControl;

namespace ScreenGamePad.EditMode {
    /// <summary>
    /// DetailSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DetailSettingDialog : Window {
        private MainWindow mainWindow;
        private Grid mainGrid;
        private AppSetting appSetting;
        private EditModeManager emManager;
        /// <summary>
        /// True only while initialize is writing values into the controls; every handler returns
        /// early while it is set, so loading values neither re-applies them nor pops up info
        /// messages.
        /// </summary>
        private bool isCtrlValueInitializing;
        /// <summary>
        /// Captured right after InitializeComponent, so it holds the size defined in the XAML.
        /// </summary>
        private Size defaultWndSize;

        public DetailSettingDialog(EditModeManager _editModeManager) {
            this.InitializeComponent();
            emManager = _editModeManager;
            mainWindow = emManager.mainWindow;
            mainGrid = emManager.mainWindow.MainGrid;
            appSetting = emManager.mainWindow.appSetting;

            //ドラッグ移動
            this.MouseLeftButtonDown += (sender, e) => {
                if (e.ButtonState == MouseButtonState.Pressed) {
                    this.DragMove();
                }
            };

            //閉じるボタン
            this.DialogHeader.OnCloseButtonClick += (sender, e) => {
                this.Hide();
            };
            this.Button_Close.Click += (sender, e) => {
                this.Hide();
            };

            //左ボタンを放したらデフォルトサイズに戻す
            this.defaultWndSize = new Size(this.Width, this.Height);
            // Any left-button release inside the window restores the captured size, so a size
            // change made with the mouse is undone when the button is let go.
            this.PreviewMouseLeftButtonUp += (sender, e) => {
                this.Width = defaultWndSize.Width;
                this.Height = defaultWndSize.Height;
            };

            //全体の拡大率
            this.UpDown_LayoutZoom.ValueChanged += (sender, e) => {
                if (this.isCtrlValueInitializing) { return; }
                // The control holds a percentage, so 150 becomes a factor of 1.5, applied equally
                // to both axes. The zoom is kept only on the grid's LayoutTransform and not in
                // appSetting, which is why initialize reads it back from the transform.
                double zoom = (UpDown_LayoutZoom.Value / 100.0);
                ScaleTransform st = new ScaleTransform(zoom, zoom);
                mainGrid.LayoutTransform = st;
                mainWindow.infoLabel.showInfo("全体の拡大率を変更 : " + UpDown_LayoutZoom.Value.ToString() + "%", 2, 10);
            };

            //全体の透明度
            this.UpDown_LayoutOpacity.ValueChanged += (sender, e) => {
                if (this.isCtrlValueInitializing) { return; }
                // Same percent-to-fraction conversion, so 80 gives 0.8; like the zoom, it lives
                // only on the grid and is not written to appSetting.
                double opacity = (this.UpDown_LayoutOpacity.Value / 100.0);
                mainGrid.Opacity = opacity;
                mainWindow.infoLabel.showInfo("全体の不透明度を変更 : " + UpDown_LayoutOpacity.Value.ToString() + "%", 2, 10);
            };

            //編集モード時の背景色
            this.ColorPicker_Background.colorPicked+=(sender, e) => {
                if (this.isCtrlValueInitializing) { return; }
                // If the sender is not a ColorPickerButton, the handler changes nothing.
                ColorPickerButton cpb = sender as ColorPickerButton;
                if (cpb != null) {
                    this.appSetting.editModeBackgroundColor = cpb.PickedColor;
                    mainWindow.EditModePlate.Fill = new SolidColorBrush(cpb.PickedColor);
                }
            };

            //編集モード時の背景の透明度
            this.UpDown_EditModeOpacity.ValueChanged += (sender, e) => {
                if (this.isCtrlValueInitializing) { return; }
                double opacity = (this.UpDown_EditModeOpacity.Value / 100.0);
                // Stored in appSetting as well as applied to the plate, so the value is still
                // there when initialize runs again.
                this.appSetting.editModeBackgroundOpacity = opacity;
                mainWindow.EditModePlate.Opacity = opacity;
                mainWindow.infoLabel.showInfo("背景の不透明度を変更 : " + UpDown_EditModeOpacity.Value.ToString() + "%", 2, 10);
            };

            // Click is raised only by user interaction, not when initialize sets IsChecked, so the
            // flag check here is an extra guard.
            this.CheckBox_AutoLabelingOnKeyAssigned.Click += (sender, e) => {
                if (this.isCtrlValueInitializing) { return; }
                if (this.CheckBox_AutoLabelingOnKeyAssigned.IsChecked == true) {
                    this.appSetting.autoLabelingOnKeyAssigned = true;
                } else {
                    this.appSetting.autoLabelingOnKeyAssigned = false;
                }
            };
        }

        /// <summary>
        /// 閉じるボタン　非表示にする
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            this.Visibility = Visibility.Hidden;
            // Cancelling the close keeps the window object alive, so its wiring and fields survive
            // and it can be shown again.
            e.Cancel = true; // ウィンドウを閉じずに非表示にする
        }

        /// <summary>
        /// 表示する前にアプリの設定値を反映する
        /// </summary>
        public void initialize() {
            // The flag must be raised before any control is written, because each assignment below
            // raises that control's change event.
            this.isCtrlValueInitializing = true;
            // Reads back the X scale of the current transform, so zoom is assumed uniform; values
            // are rounded to whole percent, so 0.29 shows as 29.
            this.UpDown_LayoutZoom.Value = (int)System.Math.Round(mainWindow.MainGrid.LayoutTransform.Value.M11 * 100);
            this.UpDown_LayoutOpacity.Value = (int)System.Math.Round(mainWindow.MainGrid.Opacity * 100);
            this.ColorPicker_Background.PickedColor = appSetting.editModeBackgroundColor;
            this.UpDown_EditModeOpacity.Value = (int)System.Math.Round(appSetting.editModeBackgroundOpacity * 100);
            this.CheckBox_AutoLabelingOnKeyAssigned.IsChecked = appSetting.autoLabelingOnKeyAssigned;
            // Lowered only after every control is loaded, so user edits made after this point are
            // applied again.
            this.isCtrlValueInitializing = false;
        }
    }
}
