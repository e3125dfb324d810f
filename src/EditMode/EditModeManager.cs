/*
 * Holds the edit-mode state and routes the main window's mouse input while edit mode is active. A
 * press on a TouchButtonBase starts a drag through DragMove, and a press elsewhere starts a box
 * selection through RangeSelect. A release finishes one of these, or toggles the clicked button in
 * selectedButtons and places the edit pointer. toggle switches the window between its normal
 * topmost mode and edit mode and renumbers button IDs through generateButtonID. The remaining
 * methods hide or close the edit dialogs and measure the selection's extent from each button's
 * margin.
 */
using ScreenGamePad.Buttons;
using ScreenGamePad.EditMode;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ScreenGamePad.EditMode {
    public class EditModeManager {
        //------------------------------------------
        // public variables
        //------------------------------------------
        public bool isActive { get; set; }
        public TouchButtonBase clickedButton { get; set; }   //直近にクリックされたボタン
        public List<TouchButtonBase> selectedButtons { get; set; }   //選択されたボタンリスト（複数可）
        public List<ButtonSetting> copiedButtonSettings { get; set; }
        public List<ButtonSetting> prevButtonSettings { get; set; }
        /// <summary>
        /// Grid position of the last plain click in unscaled grid coordinates, starting at (200,
        /// 200).
        /// </summary>
        public System.Windows.Point selectedPoint { get; set; }
        public System.Windows.Point copiedPoint { get; set; }
        public MainWindow mainWindow { get; set; }
        public MainDialog mainDialog { get; set; }
        public Undo undo { get; set; }             //元に戻す管理インスタンス
        public SnapGuide snapGuide { get; set; }   //ボタンのスナップ、スナップガイドの管理インスタンス
        public DragMove dragMove { get; set; }     //ボタンドラッグ移動クラスインスタンス
        public RangeSelect rangeSelect { get; set; }  //矩形範囲選択によるボタン選択クラスインスタンス
        /// <summary>
        /// Last ID handed out. toggle resets it to 0 whenever edit mode starts.
        /// </summary>
        public int buttonIdSeed { get; set; }      //ボタンID採番用

        //------------------------------------------
        // Constructor
        //------------------------------------------
        public EditModeManager( MainWindow _mainWindow ) { 
            this.isActive = false;
            this.selectedButtons = new List<TouchButtonBase>();
            this.copiedButtonSettings = new List<ButtonSetting>();
            this.prevButtonSettings = new List<ButtonSetting>();
            this.selectedPoint = new System.Windows.Point( 200, 200 );
            this.copiedPoint = new System.Windows.Point( 100, 100 );
            this.mainWindow = _mainWindow;
            // The main window owns this dialog, so it stays above that window and closes with it.
            this.mainDialog = new MainDialog( this );
            this.mainDialog.Owner = _mainWindow;
            this.undo = new Undo( _mainWindow.MainGrid );
            this.snapGuide = new SnapGuide( this );
            this.dragMove = new DragMove( this );
            this.rangeSelect = new RangeSelect( this );

            
            //---------
            // event
            //---------
            mainWindow.PreviewMouseLeftButtonDown += ( object sender, MouseButtonEventArgs e ) => {
                if ( isActive == false ) { return; }
                System.Windows.Point curPos = e.GetPosition( mainWindow.MainGrid );
                // e.Source identifies the button under the press. Anything else counts as a
                // background press.
                var clickedButton = e.Source as TouchButtonBase;
                // ボタン上のクリック：ボタンドラッグ移動を開始するフラグを立てる
                if ( clickedButton != null ) {  
                    this.clickedButton = clickedButton;
                    dragMove.clickDown( curPos ); 
                // ボタン外のクリック：範囲選択状態を開始するフラグを立てる
                } else { 
                    rangeSelect.clickDown( curPos );
                }
                return;
            };
            mainWindow.PreviewMouseMove += ( object sender, MouseEventArgs e ) => {
                if ( isActive == false ) { return; }

                // An active drag takes priority, so a box selection is never advanced while a
                // button drag is in progress.
                if ( dragMove.state != DragMove.ButtonDragState.Wait ) {
                    System.Windows.Point curPos = e.GetPosition( mainWindow.MainGrid );
                    dragMove.move( curPos );
                } else if ( rangeSelect.state != RangeSelect.RangeSelectionState.Wait ) {
                    System.Windows.Point curPos = e.GetPosition( mainWindow.MainGrid );
                    rangeSelect.move( curPos );
                }
                return;
            };
            mainWindow.PreviewMouseLeftButtonUp += ( object sender, MouseButtonEventArgs e ) => {
                if ( isActive == false ) { return; }

                // ボタンドラッグ移動を実行していた場合
                if ( dragMove.state == DragMove.ButtonDragState.Moving ) { 
                    dragMove.moveEnd();             // ドラッグ移動の終了、状態の退避
                    mainDialog.updateVisual();
                // ボタンはドラッグしていなかった場合
                } else { 
                    dragMove.moveCancel();          // ドラッグ移動開始状態を解除、中止
                    // 範囲選択中だった場合
                    if ( rangeSelect.state == RangeSelect.RangeSelectionState.Selecting ) {  
                        rangeSelect.moveEnd();      // 範囲選択の終了
                        mainDialog.Show();
                        mainDialog.updateVisual();
                    // 範囲選択はしていなかった場合
                    } else {  
                        rangeSelect.moveCancel();   // 範囲選択状態を解除、中止
                        // ボタンが選択されたか
                        var selectedButton = e.Source as TouchButtonBase;
                        // Selection toggles only when the press and release land on the same
                        // button. A release on the background or on another button clears the
                        // whole selection.
                        if ( selectedButton != null && 
                             this.clickedButton != null && 
                             selectedButton == this.clickedButton ) {
                            // ボタンの選択は、複数可：選択済みボタンを選択すると選択解除
                            if ( selectedButtons.Contains( selectedButton ) ) {
                                selectedButtons.Remove( selectedButton );                                
                                selectedButton.changeToDefaultColor();
                            } else {
                                selectedButtons.Add( selectedButton );
                                selectedButton.changeToPressedColor();
                            }

                        // その他の箇所が選択された場合（場合分け不要だが、分かりやすくelse節に記載）
                        } else {
                            clearSelectedButtons();    // 選択ボタンのクリア
                        }

                        // ポインタ表示位置の調整
                        var pos = e.GetPosition( mainWindow.MainGrid );
                        // M11 is the horizontal scale of the grid's layout transform and is used
                        // for both axes, so the placement assumes uniform scaling. Example: a
                        // release at (100, 50) with scale 1.5 and a 20 by 20 pointer gives a
                        // margin of (140, 65), which centers the pointer on the click.
                        double scale = mainWindow.MainGrid.LayoutTransform.Value.M11;
                        mainWindow.EditModePointer.Margin =
                            new System.Windows.Thickness( (pos.X*scale) - mainWindow.EditModePointer.ActualWidth/2, (pos.Y*scale) - mainWindow.EditModePointer.ActualHeight/2, 0, 0 );
                        mainWindow.EditModePointer.Visibility = System.Windows.Visibility.Visible;
                        selectedPoint = new System.Windows.Point( pos.X, pos.Y );

                        snapGuide.clearAllLine();   // ガイド線の消去
                        mainDialog.Show();
                        mainDialog.updateVisual();
                    }
                }                
                return;
            };
            mainWindow.MouseLeave += ( object sender, MouseEventArgs e ) => {
                // Outside edit mode the pointer leaving does nothing; in edit mode it cancels the
                // box selection.
                if ( isActive == false ) { return; }
                rangeSelect.moveCancel(); // 範囲選択状態を解除、中止
                // Ends the drag whether or not one was started.
                dragMove.moveEnd(); //　ドラッグ移動が終了したことにする
                mainDialog.updateVisual();
                return;
            };
        }


        //-------------------------------------
        // メソッド とイベントハンドラ
        //-------------------------------------
        public void toggle() {
            // 編集モード解除処理
            if ( isActive ) {
                clearSelectedButtons();
                snapGuide.clearAllLine();

                mainWindow.EditModePointer.Visibility = System.Windows.Visibility.Hidden;
                mainWindow.EditModePlate.Visibility = System.Windows.Visibility.Hidden;
                mainWindow.Topmost = true;
                mainWindow.addNoActiveStyle();
                isActive = false;
            // 編集モード開始処理
            } else { 
                mainWindow.EditModePlate.Visibility = System.Windows.Visibility.Visible;
                // Color and opacity are read from appSetting on each entry, so a changed setting
                // takes effect the next time edit mode starts.
                mainWindow.EditModePlate.Fill = new System.Windows.Media.SolidColorBrush( mainWindow.appSetting.editModeBackgroundColor );
                mainWindow.EditModePlate.Opacity = mainWindow.appSetting.editModeBackgroundOpacity;
                mainWindow.Topmost = false;
                mainWindow.removeNoActiveStyle();
                isActive = true;
                // メインダイアログ表示
                mainDialog.Show();
                mainDialog.updateVisual();

                // ボタンのIDを振りなおし
                buttonIdSeed = 0;
                foreach ( var item in mainWindow.MainGrid.Children ) {
                    var btn = item as TouchButtonBase;
                    if ( btn != null ) {
                        btn.id = generateButtonID();
                    }
                }
            }
        }
        /// <summary>
        /// Restores each button's default color before emptying the list, so no deselected button
        /// keeps the pressed look.
        /// </summary>
        public void clearSelectedButtons() {
            // 選択中ボタンの見た目を初期化
            foreach ( var item in selectedButtons ) {
                item.changeToDefaultColor();
            }
            selectedButtons.Clear();   // 選択中ボタンリストをクリア
        }
        /// <summary>
        /// Pre-increments, so the first ID after a reset to 0 is 1.
        /// </summary>
        public int generateButtonID() {
            buttonIdSeed++;
            return buttonIdSeed;
        }

        /// <summary>
        /// 編集モード中に展開される、すべてのダイアログを非表示に
        /// </summary>
        public void hideAllDialog() {
            this.mainDialog.Hide();
            // editDialog may not exist yet, so it is hidden only when set.
            if ( this.mainDialog.editDialog != null ) { this.mainDialog.editDialog.Hide(); }
        }

        /// <summary>
        /// 選択中ボタンの左上座標を取得
        /// </summary>
        public System.Windows.Point getSelectedButtonsTopLeft( bool bShiftToButtonCenterPos ) {
            // Starts from a very large sentinel so the first button sets both minimums. With no
            // selected buttons, the sentinel itself is returned.
            System.Windows.Point retPoint = new System.Windows.Point( 100000000, 100000000 );
            
            double shiftX = 0; double shiftY = 0;
            // shiftX is the width of the button with the leftmost edge, and shiftY is the height
            // of the button with the topmost edge; these can be different buttons. On ties, the
            // first one in selectedButtons wins. Example: A at (10, 40) sized 50 by 30 and B at
            // (20, 5) sized 60 by 60 give (10, 5), or (35, 35) when shifted.
            foreach ( var item in selectedButtons ) {
                var mg = item.getTrueMargin( this.mainWindow.MainGrid );
                if ( mg.Left < retPoint.X ) {
                    retPoint.X = mg.Left;
                    shiftX = item.ActualWidth;
                }
                if ( mg.Top < retPoint.Y ) {
                    retPoint.Y = mg.Top;
                    shiftY = item.ActualHeight;
                }
            }
            // ボタンの左上座標ではなく、ボタンの中心座標で取得して欲しい場合は、次の引数をtrueに
            if ( bShiftToButtonCenterPos ) {
                retPoint.X = retPoint.X + shiftX/2;
                retPoint.Y = retPoint.Y + shiftY/2;
            }

            return retPoint;
        }

        public System.Windows.Thickness getSelectedButtonsMargin() {
            // Each side keeps the smallest of that side's margins among the selected buttons. With
            // nothing selected, every side stays at the sentinel.
            System.Windows.Thickness retThickness = new System.Windows.Thickness( 10000000,10000000,10000000,10000000 );

            foreach ( var item in this.selectedButtons ) {
                var mg = item.getTrueMargin( this.mainWindow.MainGrid );
                if ( mg.Left < retThickness.Left ) {
                    retThickness.Left = mg.Left;
                }
                if ( mg.Top < retThickness.Top ) {
                    retThickness.Top = mg.Top;
                }
                if ( mg.Right < retThickness.Right ) {
                    retThickness.Right = mg.Right;
                }
                if ( mg.Bottom < retThickness.Bottom ) {
                    retThickness.Bottom = mg.Bottom;
                }
            }
            return retThickness;
        }

        /// <summary>
        /// 編集モード中に展開されている、すべてのダイアログを消す
        /// </summary>
        public void closeAllDialog() {
            // Child dialogs are closed before the main dialog.
            if ( this.mainDialog.editDialog != null ) { this.mainDialog.editDialog.Close(); }
            if ( this.mainDialog.detailSettingDialog != null ) { this.mainDialog.detailSettingDialog.Close(); }
            if ( this.mainDialog != null ) { this.mainDialog.Close(); }
        }
    }
}
