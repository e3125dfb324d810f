using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using ScreenGamePad.Buttons;
using ScreenGamePad.CommonControl;
using ScreenGamePad.EditMode;
using ScreenGamePad.Layout;

namespace ScreenGamePad
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// 画面全体を覆う透明な最前面ウィンドウ。フォーカスを取らずに、ボタンのキーをゲームへ送る。
    /// </summary>
    public partial class MainWindow : Window
    {
        public AppSetting appSetting;
        public InfomationLabel infoLabel;
        public EditModeManager editModeManager;

        private LayoutListDialog layoutListDialog;
        private LayoutSaveDialog layoutSaveDialog;
        private AppSettingDialog appSettingDialog;

        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public MainWindow()
        {
            InitializeComponent();

            appSetting = new AppSetting().loadFromXmlFile();
            appSetting.applyAppLanguage();
            infoLabel = new InfomationLabel(this);
            createMenu();

            // ウィンドウハンドルができたら、タッチしてもフォーカスを取らないようにする
            SourceInitialized += (sender, e) => addNoActiveStyle();

            // Dialogs owned by this window can only be made once it has been shown, so they, the
            // edit mode that owns MainDialog, and the first layout come from Loaded.
            Loaded += (sender, e) =>
            {
                editModeManager = new EditModeManager(this);
                layoutListDialog = new LayoutListDialog(this) { Owner = this };
                layoutSaveDialog = new LayoutSaveDialog(this) { Owner = this };
                appSettingDialog = new AppSettingDialog(this) { Owner = this };

                // 切り替え対象のレイアウト一覧を最新に
                appSetting.updateOrderedUserLayoutList();
                appSetting.updateOrderedPresetLayoutList();
                changeLayout(appSetting.lastLoadedLayoutName);
            };
        }

        /// <summary>
        /// メニュー（Menuボタンで表示・非表示）
        /// </summary>
        private void createMenu()
        {
            addMenuButton("編集モード", () => editModeManager.toggle());
            addMenuButton("レイアウト一覧", () =>
            {
                layoutListDialog.initialize();
                layoutListDialog.Show();
            });
            addMenuButton("レイアウト保存", () =>
            {
                layoutSaveDialog.initValue();
                layoutSaveDialog.Show();
            });
            addMenuButton("設定", () =>
            {
                appSettingDialog.initialize();
                appSettingDialog.Show();
            });
            addMenuButton("終了", () =>
            {
                appSetting.saveToXmlFile();
                editModeManager.closeAllDialog();
                // The dialogs only hide on Close, so the application is shut down explicitly.
                Application.Current.Shutdown();
            });

            ((FlatButton)MenuPanel.Children[0]).setLeftCornerRadius(10);
            ((FlatButton)MenuPanel.Children[MenuPanel.Children.Count - 1]).setRightCornerRadius(10);
        }

        private void addMenuButton(string title, Action action)
        {
            FlatButton menuButton = new FlatButton(title);
            menuButton.Width = 150;
            menuButton.Height = 60;
            menuButton.FontSize = 18;
            menuButton.Button.Click += (sender, e) =>
            {
                // 選んだらメニューを閉じる
                MenuPanel.Visibility = Visibility.Hidden;
                action();
            };
            MenuPanel.Children.Add(menuButton);
        }

        public void addNoActiveStyle()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
        }

        public void removeNoActiveStyle()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) & ~WS_EX_NOACTIVATE);
        }

        /// <summary>
        /// レイアウトを切り替える。プリセット名ならその複製、それ以外はユーザーレイアウトを読み込む
        /// （読めなければ Default プリセット）。
        /// </summary>
        public void changeLayout(string name)
        {
            LayoutSetting preset = PresetLayouts.PresetLayoutList.Find(s => s.name == name);
            LayoutSetting layout;
            if (preset != null)
                // 編集でプリセット本体が変わらないように複製する
                layout = preset.Clone();
            else
                layout = new LayoutSetting().loadFromXmlFile("UserLayout\\" + name, "layout.xml");

            // ボタンだけを取り除く（スナップガイド線は残す）
            for (int i = MainGrid.Children.Count - 1; i >= 0; i--)
            {
                if (MainGrid.Children[i] is TouchButtonBase)
                    MainGrid.Children.RemoveAt(i);
            }
            layout.addLayoutToGrid(MainGrid);

            appSetting.lastLoadedLayoutName = name;
            infoLabel.showInfo("レイアウト : " + (preset != null ? preset.displayName : name), 2, 10);
        }

        /// <summary>
        /// 画面上のボタンを並び順のままレイアウト設定にする（レイアウト保存用）
        /// </summary>
        public LayoutSetting convertCurrentButtonsToLayoutSetting()
        {
            LayoutSetting layout = new LayoutSetting();
            foreach (var item in MainGrid.Children)
            {
                TouchButtonBase button = item as TouchButtonBase;
                if (button != null)
                    layout.buttonSettings.Add(button.Setting.Clone());
            }
            layout.name = appSetting.lastLoadedLayoutName;
            layout.mainGridScale = MainGrid.LayoutTransform.Value.M11;
            layout.mainGridOpacity = MainGrid.Opacity;
            return layout;
        }

        /// <summary>
        /// 機能ボタンを放したときの処理
        /// </summary>
        public void executeButtonFunction(ButtonAttributes attribute)
        {
            switch (attribute)
            {
                case ButtonAttributes.OpenMenu:
                    MenuPanel.Visibility = MenuPanel.IsVisible ? Visibility.Hidden : Visibility.Visible;
                    break;
                case ButtonAttributes.Minimize:
                    WindowState = WindowState.Minimized;
                    break;
                case ButtonAttributes.ScaleUp:
                    changeScale(10);
                    break;
                case ButtonAttributes.ScaleDown:
                    changeScale(-10);
                    break;
                case ButtonAttributes.OpenNextLayout:
                    changeLayout(appSetting.getNextLayoutName(1));
                    break;
                case ButtonAttributes.OpenPrevLayout:
                    changeLayout(appSetting.getNextLayoutName(-1));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps the layout zoom in percent, as the detail settings set it. A zoom of 10% or less
        /// would be reset to 100% when the layout is loaded again, so it is not stepped below that.
        /// </summary>
        private void changeScale(int stepPercent)
        {
            int zoom = (int)Math.Round(MainGrid.LayoutTransform.Value.M11 * 100) + stepPercent;
            if (zoom <= 10)
                return;
            MainGrid.LayoutTransform = new ScaleTransform(zoom / 100.0, zoom / 100.0);
            infoLabel.showInfo("全体の拡大率を変更 : " + zoom.ToString() + "%", 2, 10);
        }
    }
}
