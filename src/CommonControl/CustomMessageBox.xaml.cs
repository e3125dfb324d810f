/*
 * A draggable message window with a title, message text, an OK button and an optional Cancel
 * button, reporting the choice through DialogResult. OK and Enter give true and Cancel gives
 * false. The full constructor applies the caller's size, hides Cancel and centers OK when asked,
 * and restores that size after every left button release. The parameterless constructor only wires
 * the drag, key and button handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;



namespace ScreenGamePad.CommonControl {
    /// <summary>
    /// CustomMessageBox.xaml の相互作用ロジック
    /// </summary>
    public partial class CustomMessageBox : Window {
        private Size defaultWndSize;

        public CustomMessageBox() {
            InitializeComponent();
            initEvent();
        }
        /// <summary>
        /// Callers must open the box with ShowDialog, because the handlers set DialogResult, which
        /// WPF allows only on a window shown modally.
        /// </summary>
        public CustomMessageBox( string title,
                                 string message,
                                 bool bShowCancelButton,
                                 double width,
                                 double height ) {
            // XMLコンポーネント初期化
            InitializeComponent();
            // タイトル、メッセージを設定
            this.TitleLabel.Content = title;
            this.TextBlock_Message.Text = message;
            // 幅、高さを設定
            this.Width = width;
            this.Height = height;
            // キャンセルボタンを有効にするか？
            if ( bShowCancelButton != true ) {
                // Hidden keeps the Cancel button's layout space. Its visibility is also what
                // enables the Enter key shortcut in initEvent.
                this.Button_Cancel.Visibility = Visibility.Hidden;
                this.Button_OK.HorizontalAlignment = HorizontalAlignment.Center;
                this.Button_OK.Margin = new Thickness( 10 );
            }
            // メッセージBOX表示時サイズ
            defaultWndSize = new Size( this.Width, this.Height );
            // プレビュー状態にして、拡大を解除する          
            this.PreviewMouseLeftButtonUp += ( object sender, MouseButtonEventArgs e ) => {
                this.Width = defaultWndSize.Width;
                this.Height = defaultWndSize.Height;
            };
            // ウィンドウ移動処理
            initEvent();
        }

        /// <summary>
        /// ウィンドウ移動処理を定義
        /// </summary>
        private void initEvent() {
            //----------------------------------
            // ウィンドウ外部をドラッグしたら、ウィンドウの移動を実行する
            //----------------------------------
            this.MouseLeftButtonDown += ( object sender, MouseButtonEventArgs e ) => {
                if ( e.ButtonState != MouseButtonState.Pressed ) { return; }
                DragMove();
            };

            //----------------------------------
            // ウィンドウ表示中のキー入力待ち
            //----------------------------------
            this.KeyDown += ( sender, e ) => {
                // Enter confirms only in the single-button form. With Cancel visible, the user has
                // to click a button.
                if ( e.Key == Key.Return && this.Button_Cancel.Visibility == Visibility.Hidden ) {
                    this.DialogResult = true;
                    this.Close();
                }
            };

            //----------------------------------
            // [NO]ボタンが押されたら、次の状態でフラグを立てて閉じる
            //----------------------------------
            this.Button_Cancel.Click += ( sender, e ) => { 
                this.DialogResult = false;
                this.Close();
            };

            //----------------------------------
            // [OK]ボタンが押されたら、次の状態でフラグを立てて閉じる
            //----------------------------------
            this.Button_OK.Click += ( sender, e ) => {
                this.DialogResult = true;
                this.Close();
            };
        }
    }
}
