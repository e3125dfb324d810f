/*
 * Runs the floating edit menu of edit mode, which creates, edits, copies, cuts and pastes buttons
 * on the main grid and drives undo and redo. All of its state lives in the shared EditModeManager:
 * the selection, the clipboard settings, the reference points and the undo stack. Each action
 * changes the grid, usually pushes an undo item and clears the selection. It then calls
 * updateVisual so the enabled buttons match the new state. Create and Edit hide this menu and open
 * the modal EditDialog; the code after ShowDialog runs only once that dialog closes, and it either
 * commits the change as an undo item or rolls it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ScreenGamePad.Buttons;
using ScreenGamePad.EditMode.UndoItems;
using ScreenGamePad.Util;

namespace ScreenGamePad.EditMode
{
    public partial class MainDialog : Window
    {
        /// <summary>
        /// Created lazily by the first Create or Edit click and reused after that, so values from a
        /// previous session stay in it until setValueToDialog overwrites them.
        /// </summary>
        public EditDialog editDialog;
        public DetailSettingDialog detailSettingDialog;
        /// <summary>
        /// Shared manager holding selectedButtons, copiedButtonSettings, selectedPoint,
        /// copiedPoint, prevButtonSettings and the undo stack that every handler here reads and
        /// writes.
        /// </summary>
        private EditModeManager emManager;
        /// <summary>
        /// Size taken from the XAML layout; the window snaps back to it whenever the left button is
        /// released over it.
        /// </summary>
        private Size defaultWndSize;

        public MainDialog(EditModeManager emManager)
        {
            InitializeComponent();
            this.emManager = emManager;

            // ドラッグで移動するように
            this.MouseLeftButtonDown += (sender, e) =>
            {
                // 左ボタン以外では動かさない（ドラッグしながらキー押して操作するから）
                if (e.ButtonState != MouseButtonState.Pressed) return;

                // WPF's DragMove throws unless the left button is down, which is why the Pressed
                // check above comes first.
                this.DragMove();
            };
            // クローズボタンクリック時に非表示にする
            this.DialogHeader.OnCloseButtonClick += (sender, e) =>
            {
                Hide();
            };

            // Captured right after InitializeComponent, so Width and Height still hold the values
            // declared in XAML.
            defaultWndSize = new Size(Width, Height);
            // リサイズにより縮められた状態から元に戻す
            this.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                // This is a Preview handler, so it fires for every left release inside the window,
                // including releases on child buttons, and undoes any resize.
                Width = defaultWndSize.Width;
                Height = defaultWndSize.Height;
            };
            // 「設定」ボタンを押下で、詳細設定を開く
            DialogHeader.AdditionalButton1.Visibility = Visibility.Visible;
            DialogHeader.AdditionalButtonImage1.Source = ImageUtil.ToImageSource(Properties.Resources.Icon_Setting);
            DialogHeader.AdditionalButton1.Click += (o, e) =>
            {
                // The menu hides before the modal settings dialog opens, and nothing here shows it
                // again when that dialog closes.
                Hide();
                if (detailSettingDialog == null)
                {
                    detailSettingDialog = new DetailSettingDialog(emManager);
                    detailSettingDialog.Owner = emManager.mainWindow;
                }
                // Called on every opening, not only when the dialog is created, so the reused
                // instance reloads its values each time.
                detailSettingDialog.initialize();
                detailSettingDialog.ShowDialog();
            };
        }

        /// <summary>
        /// Cancelling the close keeps this instance, its fields and its event handlers alive, so
        /// later Show calls reuse it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        /// <summary>
        /// Enablement rules: Create needs an empty selection; Edit, Copy and Cut need at least one
        /// selected button; Paste needs a non-empty clipboard; Undo and Redo follow the undo
        /// cursor. Call this after any change to the selection, the clipboard or the history.
        /// </summary>
        public void updateVisual()
        {
            int selectedButtonsCount = emManager.selectedButtons.Count;
            int copiedButtonSettingsCount = emManager.copiedButtonSettings.Count;

            if (selectedButtonsCount == 0)
            {
                Create_Button.IsEnabled = true;
                Edit_Button.IsEnabled = false;
                Copy_Button.IsEnabled = false;
                Cut_Button.IsEnabled = false;
            }
            else
            {
                Create_Button.IsEnabled = false;
                Edit_Button.IsEnabled = true;
                Copy_Button.IsEnabled = true;
                Cut_Button.IsEnabled = true;
            }
            if (copiedButtonSettingsCount == 0)
            {
                Paste_Button.IsEnabled = false;
            }
            else
            {
                Paste_Button.IsEnabled = true;
            }
            if (emManager.undo.IsEnableUndo)
            {
                Undo_Button.IsEnabled = true;
            }
            else
            {
                Undo_Button.IsEnabled = false;
            }
            if (emManager.undo.IsEnableRedo)
            {
                Redo_Button.IsEnabled = true;
            }
            else
            {
                Redo_Button.IsEnabled = false;
            }

            // With 3 buttons selected, the title becomes "3個のボタンを選択".
            if (selectedButtonsCount < 1)
                DialogHeader.Title = "編集メニュー";
            else
                DialogHeader.Title = string.Format("{0}個のボタンを選択", selectedButtonsCount);
        }

        /// <summary>
        /// Edits every selected button in one modal session. On cancel, each button is rebuilt from
        /// the settings snapshotted here.
        /// </summary>
        private void Edit_Button_Click(object sender, RoutedEventArgs e)
        {
            if (emManager.selectedButtons.Count == 0)
                return;

            // 編集ダイアログが未作成の場合
            if (editDialog == null)
            {
                // 編集画面のダイアログ作成
                editDialog = new EditDialog(emManager);
                editDialog.Owner = emManager.mainWindow;
            }

            // 編集前の設定を保存（キャンセル時に戻したいため）
            emManager.prevButtonSettings.Clear();
            // prevButtonSettings[i] is paired by index with selectedButtons[i]; both branches
            // after the dialog rely on the selection keeping the same order and count while it is
            // open.
            foreach (TouchButtonBase buttonPrev in emManager.selectedButtons)
            {
                emManager.prevButtonSettings.Add(buttonPrev.Setting.Clone());
            }

            // ヘッダーの表記を変える
            var count = emManager.selectedButtons.Count;
            // Both branches load the same values into the dialog; only the title differs.
            if (count == 1)
            {
                // 単体編集時
                editDialog.setValueToDialog();
                editDialog.DialogHeader.Title = "ボタンの編集";
            }
            else
            {
                // 複数編集中
                editDialog.setValueToDialog();
                editDialog.DialogHeader.Title = string.Format("{0}個のボタンを編集中", count);
            }

            // スナップガイド位置情報の作成
            emManager.snapGuide.setSnapGuideInfo();

            // 編集画面を表示
            Hide();
            // Blocks until the edit dialog closes; everything below runs afterwards.
            editDialog.ShowDialog();

            // 編集が完了した時の処理
            if (!editDialog.isCanceled)
            {
                // Pairs each button with its pre-edit setting so the undo item can restore it.
                var undoItem = new UndoItem_Edit();
                for (int i = 0; i < emManager.selectedButtons.Count; i++)
                {
                    undoItem.addToUndoButtonInfoList(emManager.prevButtonSettings[i], emManager.selectedButtons[i]);
                }
                emManager.undo.add(undoItem);
                emManager.clearSelectedButtons();
            }
            // 編集をキャンセルなら戻す
            else
            {
                // Rollback: each button is rebuilt from its saved setting and given the old id. It
                // is inserted at the old button's child index so its z-order is unchanged, and
                // then the old button is removed. Example: old at index 3, new inserted at 3
                // pushes old to 4, and removing the old leaves the new at 3.
                var mainGrid = emManager.mainWindow.MainGrid;
                var tmpButtons = new List<TouchButtonBase>();
                for (int i = 0; i < emManager.selectedButtons.Count; i++)
                {
                    TouchButtonBase button = emManager.prevButtonSettings[i].Parse();
                    TouchButtonBase currentButton = emManager.selectedButtons[i];
                    button.id = emManager.selectedButtons[i].id;
                    // The index is read before the insertion, which would otherwise shift the
                    // current button.
                    int index = mainGrid.Children.IndexOf(currentButton);
                    button.addToGrid(mainGrid, index);
                    button.changeToPressedColor();

                    tmpButtons.Add(button);
                    mainGrid.Children.Remove(currentButton);
                }
                // The rebuilt buttons, already shown in pressed colour, become the selection, so
                // Edit stays enabled for another try.
                emManager.clearSelectedButtons();
                emManager.selectedButtons = tmpButtons;
            }

            emManager.prevButtonSettings.Clear();
            updateVisual();
        }

        /// <summary>
        /// Creates one button from a default ButtonSetting centred on selectedPoint and anchored to
        /// the nearer edges of the grid, then opens the edit dialog on it.
        /// </summary>
        private void Create_Button_Click(object sender, RoutedEventArgs e)
        {
            if (emManager.selectedButtons.Count > 0)
                return;

            // 設定作成
            ButtonSetting setting = new ButtonSetting();
            double mainGridWidth = emManager.mainWindow.MainGrid.ActualWidth;
            double mainGridHeight = emManager.mainWindow.MainGrid.ActualHeight;
            // Default anchoring is top-left, with the button centred on the clicked point.
            double left = emManager.selectedPoint.X - setting.Width / 2;
            double top = emManager.selectedPoint.Y - setting.Height / 2;
            double right = 0, bottom = 0;
            // 基準点が右半分なら右寄せ
            if (emManager.selectedPoint.X > mainGridWidth / 2)
            {
                setting.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                right = mainGridWidth - emManager.selectedPoint.X - setting.Width / 2;
                left = 0;
            }
            // 基準点が下半分なら下寄せ
            if (emManager.selectedPoint.Y > mainGridHeight / 2)
            {
                setting.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                bottom = mainGridHeight - emManager.selectedPoint.Y - setting.Height / 2;
                top = 0;
            }
            // ボタンのパース＆追加
            setting.Margin = new Thickness(left, top, right, bottom);
            TouchButtonBase button = setting.Parse();
            button.id = emManager.generateButtonID();
            button.addToGrid(emManager.mainWindow.MainGrid);
            // The guard above ensured the selection was empty, so this button is
            // selectedButtons[0] in the code below.
            emManager.selectedButtons.Add(button);
            button.changeToPressedColor();

            // 編集ダイアログが未作成の場合
            if (editDialog == null)
            {
                // 編集画面のダイアログ作成
                editDialog = new EditDialog(emManager);
                editDialog.Owner = emManager.mainWindow;
            }

            // 編集中の情報
            editDialog.setValueToDialog();
            // 作成なので、ボタン形状の選択を表示する
            editDialog.ComboBox_ButtonShapes.Visibility = Visibility.Visible;
            // ヘッダーの表記を変える
            editDialog.DialogHeader.Title = "ボタンの作成";
            // Queued at Loaded priority so it runs after the layout pass that measures the new
            // button. ShowDialog's nested message loop lets it run while the dialog is open.
            button.Dispatcher.BeginInvoke(new Action(() =>
            {
                // スナップガイド位置情報の作成
                emManager.snapGuide.setSnapGuideInfo();
            }),
            System.Windows.Threading.DispatcherPriority.Loaded);

            // 編集画面を表示
            Hide();
            editDialog.ShowDialog();

            // 作成が完了した時の処理
            if (!editDialog.isCanceled)
            {
                // A committed creation is recorded so undo can remove the button again.
                UndoItem_Create ui = new UndoItem_Create();
                ui.addToUndoButtonInfoList(emManager.selectedButtons[0]);
                emManager.undo.add(ui);
                emManager.clearSelectedButtons();
            }
            // 作成をキャンセルなら削除
            else
            {
                // A cancelled creation leaves no trace: the button is removed and no undo item is
                // added.
                emManager.mainWindow.MainGrid.Children.Remove(emManager.selectedButtons[0]);
                emManager.clearSelectedButtons();
            }

            updateVisual();
        }

        private void Undo_Button_Click(object sender, RoutedEventArgs e)
        {
            // The selection is cleared before stepping the history back, and updateVisual then
            // refreshes the Undo and Redo enablement.
            emManager.clearSelectedButtons();
            emManager.undo.execute();
            updateVisual();
        }

        private void Redo_Button_Click(object sender, RoutedEventArgs e)
        {
            emManager.clearSelectedButtons();
            emManager.undo.executeRedo();
            updateVisual();
        }

        /// <summary>
        /// Copy changes nothing on the grid, so it records no undo item. copiedPoint, the
        /// selection's top-left, becomes the origin that Paste offsets from.
        /// </summary>
        private void Copy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (emManager.selectedButtons.Count < 1)
                return;

            // 選択範囲の左上基準点を設定
            emManager.copiedPoint = emManager.getSelectedButtonsTopLeft(true);
            emManager.copiedButtonSettings.Clear();
            foreach (TouchButtonBase button in emManager.selectedButtons)
            {
                // Clones keep the clipboard independent of later edits to the original buttons.
                emManager.copiedButtonSettings.Add(button.Setting.Clone());
            }

            emManager.clearSelectedButtons();
            updateVisual();
        }

        private void Cut_Button_Click(object sender, RoutedEventArgs e)
        {
            if (emManager.selectedButtons.Count < 1)
                return;

            // Cut fills the clipboard the same way Copy does, then records an undo item and
            // removes the buttons.
            emManager.copiedButtonSettings.Clear();
            foreach (TouchButtonBase button in emManager.selectedButtons)
            {
                emManager.copiedButtonSettings.Add(button.Setting.Clone());
            }
            emManager.copiedPoint = emManager.getSelectedButtonsTopLeft(true);

            // Undoの保存
            UndoItem_Cut ui = new UndoItem_Cut();
            // The undo item is built from the live buttons before they leave the grid.
            foreach (TouchButtonBase button in emManager.selectedButtons)
            {
                ui.addToUndoButtonInfoList(button);
            }
            emManager.undo.add(ui);

            // 削除
            var mainGrid = emManager.mainWindow.MainGrid;
            foreach (TouchButtonBase button in emManager.selectedButtons)
            {
                mainGrid.Children.Remove(button);
            }
            // The list is emptied directly because the buttons are no longer on the grid.
            emManager.selectedButtons.Clear();

            updateVisual();
        }

        /// <summary>
        /// Pastes the clipboard offset from copiedPoint to selectedPoint. Pasting at the copied
        /// point itself first moves selectedPoint by 10,10 so the copies don't cover the originals.
        /// </summary>
        private void Paste_Button_Click(object sender, RoutedEventArgs e)
        {
            if (emManager.selectedPoint == emManager.copiedPoint)
                emManager.selectedPoint = new Point(emManager.selectedPoint.X + 10, emManager.selectedPoint.Y + 10);
            // Offset from the clipboard origin to the paste point, applied to every pasted button.
            Vector posDirection = emManager.selectedPoint - emManager.copiedPoint;


            UndoItem_Paste ui = new UndoItem_Paste();
            foreach (var buttonSettingOfCopied in emManager.copiedButtonSettings)
            {
                // コピー用のボタン設定からまたコピーする（同じ場所に複数回貼り付けるため）
                ButtonSetting tmpSetting = buttonSettingOfCopied.Clone();

                double left = 0, top = 0, right = 0, bottom = 0;
                // The offset goes to whichever margin sides the alignment anchors to. Example:
                // offset X 50 on a right-aligned button with right margin 100 gives right 50,
                // moving it 50 to the right. A Stretch alignment matches no case and keeps that
                // axis unchanged.
                switch (tmpSetting.HorizontalAlignment)
                {
                    case System.Windows.HorizontalAlignment.Left:
                        left = posDirection.X;
                        break;
                    case System.Windows.HorizontalAlignment.Center:
                        left = posDirection.X;
                        right = -posDirection.X;
                        break;
                    case System.Windows.HorizontalAlignment.Right:
                        right = -posDirection.X;
                        break;
                }
                switch (tmpSetting.VerticalAlignment)
                {
                    case System.Windows.VerticalAlignment.Top:
                        top = posDirection.Y;
                        break;
                    case System.Windows.VerticalAlignment.Center:
                        top = posDirection.Y;
                        bottom = -posDirection.Y;
                        break;
                    case System.Windows.VerticalAlignment.Bottom:
                        bottom = -posDirection.Y;
                        break;
                }
                // Built from the clipboard setting's own margin, so repeated pastes never
                // accumulate offsets.
                tmpSetting.Margin = new Thickness(buttonSettingOfCopied.Margin.Left + left, buttonSettingOfCopied.Margin.Top + top,
                    buttonSettingOfCopied.Margin.Right + right, buttonSettingOfCopied.Margin.Bottom + bottom);

                // ボタンのパース＆追加
                var button = tmpSetting.Parse();
                button.id = emManager.generateButtonID();
                button.addToGrid(emManager.mainWindow.MainGrid);

                // Undo用情報に追加
                ui.addToUndoButtonInfoList(button);
            }

            // Example: copied at (40,40), pasted at (100,100); the next paste lands at (110,110),
            // so repeated pastes cascade instead of stacking.
            emManager.selectedPoint = new Point(emManager.selectedPoint.X + 10, emManager.selectedPoint.Y + 10);
            emManager.undo.add(ui);
            updateVisual();
        }

        /// <summary>
        /// Leaving edit mode discards the history and guarantees that an OpenMenu button lies at
        /// least partly on screen before the dialogs hide and the mode toggles.
        /// </summary>
        private void Exit_Button_Click(object sender, RoutedEventArgs e)
        {
            emManager.undo.clear();

            // メニューボタンが存在するかチェック
            bool hasMenuButton = false;
            double mainWindowWidth = emManager.mainWindow.ActualWidth;
            double mainWindowHeight = emManager.mainWindow.ActualHeight;
            var mainGrid = emManager.mainWindow.MainGrid;
            foreach (var item in mainGrid.Children)
            {
                var button = item as TouchButtonBase;
                if (button == null) continue; // ボタンで無ければ無視

                if (button.Setting.Attribute == ButtonAttributes.OpenMenu)
                {
                    double width = button.ActualWidth;
                    double height = button.ActualHeight;
                    Thickness margin = button.getTrueMargin(mainGrid);

                    // Counts a button whose area overlaps the window at all. Example: a button 80
                    // wide with left -79 counts, while left -80 does not.
                    if (margin.Left > -width && margin.Left < mainWindowWidth && 
                        margin.Top > -height && margin.Top < mainWindowHeight)
                    {
                        hasMenuButton = true;
                        break;
                    }
                }
            }
            // メニューボタンが存在しない場合は作成
            if (hasMenuButton == false)
            {
                // Fallback button, 80 by 40, centred horizontally and 50 above the bottom edge.
                new ButtonSetting()
                {
                    Shape = ButtonSetting.ButtonShapes.Rect,
                    Attribute = ButtonAttributes.OpenMenu,
                    Width = 80,
                    Height = 40,
                    CornerRadius = 5,
                    Margin = new Thickness(0, 0, 0, 50),
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                    Label = "Menu"
                }.Parse().addToGrid(mainGrid);
                emManager.mainWindow.infoLabel.showInfo("メニューボタンが１つも無かったので、自動生成しました。", 4, 10);
            }

            // Dialogs are hidden before the mode switches.
            emManager.hideAllDialog();
            emManager.toggle();
        }
    }
}
