/*
 * Provides the property editor for the on-screen buttons currently selected in edit mode.
 * setValueToDialog copies the selected buttons' settings into the controls while
 * isCtrlValueInitializing is raised, so the change handlers registered in initEvents ignore those
 * writes. After that, each user edit flows back into Setting of the selected buttons. Most edits
 * apply to every selected button, while key assignment and the polygon text apply only to the
 * first. Each edit is followed by updateVisual, updateTransform, updateInputs or updateTimer so
 * the button in the main grid shows the change at once. The arrow buttons nudge the whole
 * selection through MoveButtons, which speeds up on repeated clicks and keeps the snap guide in
 * step. Closing, Ok and Cancel only hide the window and show the manager's main dialog again, so
 * one instance is reused.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ScreenGamePad.Buttons;
using ScreenGamePad.CommonControl;
using ScreenGamePad.ThirdParty.KeyMapping;
using ScreenGamePad.Util;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace ScreenGamePad.EditMode
{
    /// <summary>
    /// EditDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class EditDialog : Window
    {
        /// <summary>
        /// Shared state the dialog reads and changes directly: the selectedButtons list, the main
        /// window's grid, the snap guide and the main dialog. Handlers read it when they fire, so
        /// they always act on the current selection.
        /// </summary>
        private EditModeManager emManager;
        /// <summary>
        /// Counts the MoveButtons calls that actually moved the selection since the last
        /// left-button release on an arrow button. MoveButtons uses it to pick the step size, and
        /// each PreviewMouseLeftButtonUp on an arrow button resets it to 0.
        /// </summary>
        private int repeatButtonCnt;
        /// <summary>
        /// Raised while code writes values into the controls. Every handler that checks it returns
        /// at once, so loading one button's values does not write them back over all selected
        /// buttons.
        /// </summary>
        private bool isCtrlValueInitializing = false;
        /// <summary>
        /// Size the window had right after InitializeComponent. Every left-button release restores
        /// it.
        /// </summary>
        private Size defaultWndSize;


        /// <summary>
        /// Cancel and the header close button set this back to true. OnClosing only hides the
        /// window and leaves the value as it is.
        /// </summary>
        public bool isCanceled = true;  //Okボタンが押された時、falseになる。

        /// <summary>
        /// InitializeComponent must run before initEvents. initEvents attaches handlers to the
        /// named controls it creates and reads the window size it sets.
        /// </summary>
        public EditDialog(EditModeManager emManager)
        {
            this.emManager = emManager;
            InitializeComponent();
            initEvents();
        }

        /// <summary>
        /// Turns every close request into a hide, so the window object, its handlers and its
        /// control values survive for the next edit session.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        /// <summary>
        /// Called once from the constructor to attach all handlers. Each lambda captures the
        /// dialog, not a snapshot of the selection, so edits always target
        /// emManager.selectedButtons as it is when the event fires.
        /// </summary>
        private void initEvents()
        {
            //ドラッグで画面移動
            this.MouseLeftButtonDown += (sender, e) =>
            {
                // DragMove only works while the left button is down, so the handler returns in any
                // other state.
                if (e.ButtonState != MouseButtonState.Pressed) return;
                this.DragMove();
            };

            //閉じる
            this.DialogHeader.OnCloseButtonClick += (sender, e) =>
            {
                // Sends the header close through the Cancel handler, so both paths set isCanceled
                // to true, hide the window and show the main dialog.
                CancelButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            };

            // Taken here, after InitializeComponent, so it is the size defined for the window.
            // Later resizing does not change it.
            defaultWndSize = new Size(this.Width, this.Height);
            // Any left-button release inside the window snaps the size back to defaultWndSize.
            // This undoes a resize as soon as the mouse is let go.
            this.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                this.Width = defaultWndSize.Width;
                this.Height = defaultWndSize.Height;
            };

            // Each Click asks for a one-unit step in one direction. MoveButtons scales the step by
            // repeatButtonCnt before applying it.
            this.Button_MoveLeft.Click += (sender, e) => MoveButtons(-1, 0);
            this.Button_MoveUp.Click += (sender, e) => MoveButtons(0, -1);
            this.Button_MoveRight.Click += (sender, e) => MoveButtons(1, 0);
            this.Button_MoveDown.Click += (sender, e) => MoveButtons(0, 1);

            // Runs on press, before any Click, so the snap guide has its information set before
            // MoveButtons changes moveBtnsMargin and redraws the guide lines.
            this.Button_MoveLeft.PreviewMouseLeftButtonDown += (sender, e) => emManager.snapGuide.setSnapGuideInfo();
            this.Button_MoveUp.PreviewMouseLeftButtonDown += (sender, e) => emManager.snapGuide.setSnapGuideInfo();
            this.Button_MoveRight.PreviewMouseLeftButtonDown += (sender, e) => emManager.snapGuide.setSnapGuideInfo();
            this.Button_MoveDown.PreviewMouseLeftButtonDown += (sender, e) => emManager.snapGuide.setSnapGuideInfo();

            // Releasing the mouse resets the counter, so the next press starts again at the
            // one-unit step.
            this.Button_MoveLeft.PreviewMouseLeftButtonUp += (sender, e) => repeatButtonCnt = 0;
            this.Button_MoveUp.PreviewMouseLeftButtonUp += (sender, e) => repeatButtonCnt = 0;
            this.Button_MoveRight.PreviewMouseLeftButtonUp += (sender, e) => repeatButtonCnt = 0;
            this.Button_MoveDown.PreviewMouseLeftButtonUp += (sender, e) => repeatButtonCnt = 0;

            // Marks the session as accepted. The window is hidden, not closed, so the instance and
            // its control state stay available.
            this.OkButton.Click += (sender, e) =>
            {
                isCanceled = false;
                this.Hide();
                emManager.mainDialog.Show();
            };

            this.CancelButton.Click += (sender, e) =>
            {
                isCanceled = true;
                this.Hide();
                emManager.mainDialog.Show();
            };


            //EditDialog上のコントロールのイベント設定
            this.ComboBox_ButtonShapes.SelectionChanged += (sender, e) =>
            {
                // Skipped while setValueToDialog sets the index, including the -1 used when
                // selected shapes differ.
                if (isCtrlValueInitializing) return;


                ComboBox box = sender as ComboBox;
                if (box == null) return;

                //change shape of selected buttons
                int index = box.SelectedIndex;
                // Maps the combo index to a shape: 0 Circle, 1 Rect, 2 Polygon, 3 Image. Any other
                // index, such as -1, falls back to Circle.
                ButtonSetting.ButtonShapes shape;
                switch (index)
                {
                    case 0:
                        shape = ButtonSetting.ButtonShapes.Circle;
                        break;

                    case 1:
                        shape = ButtonSetting.ButtonShapes.Rect;
                        break;

                    case 2:
                        shape = ButtonSetting.ButtonShapes.Polygon;
                        break;

                    case 3:
                        shape = ButtonSetting.ButtonShapes.Image;
                        break;

                    default:
                        shape = ButtonSetting.ButtonShapes.Circle;
                        break;
                }

                // An indexed loop, because the element at position i is replaced with a new button
                // inside the loop.
                for (int i = 0; i < emManager.selectedButtons.Count; i++)
                {
                    // Only buttons whose shape differs are rebuilt. A button that already has the
                    // chosen shape keeps its object and state.
                    if (emManager.selectedButtons[i].Setting.Shape != shape)
                    {
                        // The clone is changed so the old button's setting object is left as it
                        // was. Parse then builds a new button from the changed setting, and the
                        // old id is copied so the replacement keeps the same identity.
                        ButtonSetting newSetting = emManager.selectedButtons[i].Setting.Clone();
                        newSetting.Shape = shape;
                        var newButton = newSetting.Parse();
                        newButton.id = emManager.selectedButtons[i].id;

                        var grid = emManager.mainWindow.MainGrid;
                        var oldButton = emManager.selectedButtons[i];
                        // Inserted at the old button's index, so a plate stays behind the others.
                        newButton.addToGrid(grid, grid.Children.IndexOf(oldButton));
                        // The old button's index was read before the insert, so the new button
                        // sits just before it. Removing the old one leaves the new button at
                        // exactly the old position in Children.
                        grid.Children.Remove(oldButton);
                        // The selection now holds the new button, so later handlers and
                        // setValueToDialog work on the object that is in the grid.
                        emManager.selectedButtons[i] = newButton;
                        newButton.changeToPressedColor();
                    }
                }

                // The shape panels depend on ComboBox_ButtonShapes.SelectedIndex, so they are
                // refreshed after every shape change.
                setShapeSettingControls();
            };

            this.UpDown_Width.ValueChanged += (sender, e) =>
            {
                // Width goes to every selected button, whatever its shape.
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.Width = upDnCtrl.Value;
                        btn.updateVisual(true);
                    }
            };
            this.UpDown_Height.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.Height = upDnCtrl.Value;
                        btn.updateVisual(true);
                    }
            };

            // Although the value reaches all selected buttons, only Rect buttons take the corner
            // radius. Buttons of other shapes keep their stored value.
            this.UpDown_CornerRadius.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        if (btn.Setting.Shape == ButtonSetting.ButtonShapes.Rect)
                        {
                            btn.Setting.CornerRadius = upDnCtrl.Value;
                            btn.updateVisual(true);
                        }
                    }
            };

            // Parses text of the form "x,y x,y ..." into the first selected button's VertexList on
            // every keystroke. Example "45,0 90,75": "45" before the comma sets X to 45, "0"
            // before the space sets Y to 0 and adds (45,0). "90,75" ends at the last character, so
            // 75 is taken as Y there and (90,75) is added. setShapeSettingControls shows this box
            // only when exactly one button is selected.
            this.TextBox_PolygonVertexList.TextChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                string txt = this.TextBox_PolygonVertexList.Text;
                TouchButtonBase targetPolyBtn = emManager.selectedButtons[0];

                // The list is cleared first, so each edit rebuilds every vertex from the full
                // text, not just the changed part.
                targetPolyBtn.Setting.VertexList.Clear();

                string numberText = "";
                double dbl;
                int strCnt = 0;
                // Holds the X value from its comma until the matching Y completes the pair.
                Point nativePoint = new Point(0, 0);

                foreach (char ch in txt)
                {
                    strCnt++;
                    // Digits, '-' and '.' build up the current number. Any other character outside
                    // ',' and ' ' is skipped and does not end the number.
                    if (char.IsNumber(ch) || ch.ToString() == "-" || ch.ToString() == ".")
                    {
                        numberText += ch.ToString();
                        // The final number has no trailing space to end it. When the last
                        // character belongs to a number, that number is taken as Y and the vertex
                        // is added. Text ending in a space, like the presets with a trailing
                        // space, adds its last vertex at that space, so no vertex is added twice.
                        if (strCnt == txt.Length && double.TryParse(numberText, out dbl))
                        {
                            nativePoint.Y = dbl;
                            targetPolyBtn.Setting.VertexList.Add(new Point(nativePoint.X, nativePoint.Y));
                        }
                    }
                    else if (ch.ToString() == ",")
                    {
                        // If the text before a comma does not parse, for example an empty string
                        // from ",5", X keeps its earlier value, which is 0 after a completed pair.
                        if (double.TryParse(numberText, out dbl))
                            nativePoint.X = dbl;

                        numberText = "";
                    }
                    else if (ch.ToString() == " ")
                    {
                        // A Y that does not parse, such as the empty text between two spaces, adds
                        // no vertex. The pending X is kept for the next pair.
                        if (double.TryParse(numberText, out dbl))
                        {
                            nativePoint.Y = dbl;

                            targetPolyBtn.Setting.VertexList.Add(new Point(nativePoint.X, nativePoint.Y));
                            // Reset so a following pair that lacks a valid X gets 0 rather than
                            // the previous vertex's X.
                            nativePoint.X = 0;
                            nativePoint.Y = 0;
                        }
                        numberText = "";
                    }
                }

                // The polygon is redrawn once, after the whole text has been parsed.
                targetPolyBtn.updateVisual(true);

            };

            this.ComboBox_PolygonPreset.SelectionChanged += (sender, e) =>
            {
                // Presets apply only when exactly one button is selected, matching the single
                // button the polygon text box edits.
                if (emManager.selectedButtons.Count != 1) return;

                ComboBox cBox = sender as ComboBox;

                if (cBox != null)
                {
                    // Writing the text raises the text box's TextChanged handler, which parses it
                    // into the vertex list and redraws the button. Index 0 is a placeholder that
                    // does nothing.
                    switch (cBox.SelectedIndex)
                    {
                        case 0: return;

                        case 1:
                            this.TextBox_PolygonVertexList.Text = "45,0 90,75 0,75";
                            break;

                        case 2:
                            this.TextBox_PolygonVertexList.Text = "50,0 98,35 79,90 21,90 2,35 ";
                            break;

                        case 3:
                            this.TextBox_PolygonVertexList.Text = "0,0 0,55 40,95 80,55 80,0";
                            break;

                        case 4:
                            this.TextBox_PolygonVertexList.Text = "43,0 86,25 86,75 43,100 0,75 0,25";
                            break;

                        case 5:
                            this.TextBox_PolygonVertexList.Text = "50,0 100,50 0,50";
                            break;
                    }

                    // Resetting to 0 lets the same preset be picked again. This re-enters the
                    // handler, which stops at case 0.
                    cBox.SelectedIndex = 0;
                }
            };

            // Height follows from width through aspectRatio. For example, aspectRatio 0.5 with a
            // width of 120 gives a height of 60. Non-image buttons in the selection are ignored.
            this.UpDown_ImgWidth.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        ImageButton imgBtn = btn as ImageButton;

                        if (imgBtn != null)
                        {
                            imgBtn.Setting.Width = upDnCtrl.Value;
                            imgBtn.Setting.Height = upDnCtrl.Value * imgBtn.aspectRatio;
                            imgBtn.updateVisual(true);
                        }
                    }
            };

            this.Button_ImgFileSelect.Click += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                // No filter is set, so any file can be chosen. Cancelling the dialog leaves every
                // button unchanged.
                OpenFileDialog dlg = new OpenFileDialog();
                bool? result = dlg.ShowDialog();

                if (result == true)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        ImageButton imgBtn = btn as ImageButton;

                        if (imgBtn != null)
                        {
                            // The chosen file is stored as a name plus an absolute directory, and
                            // the relative directory is cleared.
                            imgBtn.Setting.ImageFileName = Path.GetFileName(dlg.FileName);
                            imgBtn.Setting.ImageDirPath = Path.GetDirectoryName(dlg.FileName);
                            imgBtn.Setting.RelativeImageDirPath = "";
                            imgBtn.loadBitmapFromFile();
                            // Images up to 300x300 take their own pixel size; larger ones keep the
                            // current size. Setting UpDown_ImgWidth here raises its handler, which
                            // then applies aspectRatio.
                            if (imgBtn.bmpWidth <= 300 && imgBtn.bmpHeight <= 300)
                            {
                                imgBtn.Setting.Width = imgBtn.bmpWidth;
                                imgBtn.Setting.Height = imgBtn.bmpHeight;
                                UpDown_ImgWidth.Value = (int)imgBtn.bmpWidth;
                            }


                            // Redraws in both branches, so a larger image at the kept size is
                            // shown too.
                            imgBtn.updateVisual(true);
                        }
                    }
            };

            this.KeySetComboBox_KeyAssign.SelectionChanged += (sender, e) =>
            {
                // Key assignment applies only to the first selected button. setValueToDialog
                // disables the key combos whenever more than one button is selected.
                if (isCtrlValueInitializing) return;

                KeySetComboBox keySetBox = sender as KeySetComboBox;
                if (keySetBox != null)
                {
                    // ConvertKeys slot 0 holds the main key, and slots 1 to 4 hold the additional
                    // keys set by the handlers below. updateInputs is called after each change so
                    // the button picks up the new key.
                    emManager.selectedButtons[0].Setting.ConvertKeys[0] = keySetBox.SelectedKey;
                    emManager.selectedButtons[0].updateInputs();

                    if (emManager.mainWindow.appSetting.autoLabelingOnKeyAssigned)
                    {
                        emManager.selectedButtons[0].Setting.Label = keySetBox.SelectedKeyStr;
                        // The flag is raised around the label write so the label text box's
                        // TextChanged handler returns early. The label is set only on the first
                        // button, not copied to every selected button.
                        this.isCtrlValueInitializing = true;
                        ComboBox_LabelText.Text = keySetBox.SelectedKeyStr;
                        this.isCtrlValueInitializing = false;
                        emManager.selectedButtons[0].updateVisual(true);
                    }
                }
            };
            this.UpDown_KeyRepeatDelay.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // Only the stored delay changes here. Unlike the interval handler below,
                        // no updateTimer call follows.
                        btn.Setting.RepeatDelay = upDnCtrl.Value;
                    }
            };
            this.UpDown_KeyRepeatInterval.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.RepeatInterval = upDnCtrl.Value;
                        // updateTimer runs per button so the new interval is applied to that
                        // button's repeat timer.
                        btn.updateTimer();
                    }
            };
            this.KeySetComboBox_AdditionalKey1.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                KeySetComboBox keySetBox = sender as KeySetComboBox;
                if (keySetBox != null)
                {
                    // Additional key 1 goes to ConvertKeys slot 1. Keys 2 to 4 below use slots 2
                    // to 4 the same way, each only on the first selected button.
                    emManager.selectedButtons[0].Setting.ConvertKeys[1] = keySetBox.SelectedKey;
                    emManager.selectedButtons[0].updateInputs();
                }
            };
            this.KeySetComboBox_AdditionalKey2.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                KeySetComboBox keySetBox = sender as KeySetComboBox;
                if (keySetBox != null)
                {
                    emManager.selectedButtons[0].Setting.ConvertKeys[2] = keySetBox.SelectedKey;
                    emManager.selectedButtons[0].updateInputs();
                }
            };
            this.KeySetComboBox_AdditionalKey3.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                KeySetComboBox keySetBox = sender as KeySetComboBox;
                if (keySetBox != null)
                {
                    emManager.selectedButtons[0].Setting.ConvertKeys[3] = keySetBox.SelectedKey;
                    emManager.selectedButtons[0].updateInputs();
                }
            };
            this.KeySetComboBox_AdditionalKey4.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                KeySetComboBox keySetBox = sender as KeySetComboBox;
                if (keySetBox != null)
                {
                    emManager.selectedButtons[0].Setting.ConvertKeys[4] = keySetBox.SelectedKey;
                    emManager.selectedButtons[0].updateInputs();
                }
            };

            this.ColorPicker_ButtonColor.colorPicked += (sender, e) =>
            {
                // This handler and the next two have no isCtrlValueInitializing check. They act
                // whenever colorPicked is raised.
                ColorPickerButton colorPickBtn = sender as ColorPickerButton;

                if (colorPickBtn != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.Color = colorPickBtn.PickedColor;
                        btn.updateVisual(true);
                    }
            };
            this.ColorPicker_PressedButtonColor.colorPicked += (sender, e) =>
            {
                ColorPickerButton colorPickBtn = sender as ColorPickerButton;

                if (colorPickBtn != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.PressedColor = colorPickBtn.PickedColor;

                        // Image buttons reload their bitmap from file before the redraw below, so
                        // updateVisual works on the freshly loaded image.
                        if (btn.Setting.Shape == ButtonSetting.ButtonShapes.Image)
                        {
                            ImageButton imgBtn = btn as ImageButton;
                            if (imgBtn != null) imgBtn.loadBitmapFromFile();
                        }

                        btn.updateVisual(true);
                    }
            };

            this.ColorPicker_BorderColor.colorPicked += (sender, e) =>
            {
                ColorPickerButton colorPickBtn = sender as ColorPickerButton;

                if (colorPickBtn != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.BorderColor = colorPickBtn.PickedColor;
                        btn.updateVisual(true);
                    }
            };

            this.UpDown_ButtonOpacity.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;

                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // The control holds whole percent and the setting holds a fraction: 75
                        // becomes 0.75. setValueToDialog multiplies by 100 and rounds to the
                        // nearest whole percent.
                        btn.Setting.Opacity = upDnCtrl.Value / 100.0;
                        btn.updateVisual(true);
                    }
            };

            this.UpDown_BorderThickness.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // The control holds tenths and the setting holds the real thickness: 15
                        // becomes 1.5. setValueToDialog multiplies by 10 and truncates, so 1.55
                        // shows as 15.
                        btn.Setting.BorderThickness = upDnCtrl.Value / 10.0;
                        btn.updateVisual(true);
                    }
            };

            //ラベルのテキストボックスのTextChangedが条件分岐しないと選択ボタンのラベルが上書きされる。
            this.ComboBox_LabelText.Loaded += (loadedSender, loadedArgs) =>
            {
                // PART_EditableTextBox is the standard name of the editable text box inside a WPF
                // ComboBox template. It exists only after the template is applied, which is why
                // the lookup waits for Loaded. If it is not found, label typing is never applied
                // to the buttons.
                var textBox = this.ComboBox_LabelText.Template.FindName("PART_EditableTextBox", this.ComboBox_LabelText) as TextBox;

                if (textBox != null)
                {
                    textBox.TextChanged += (textSender, textArgs) =>
                    {
                        if (isCtrlValueInitializing) return;

                        foreach (var btn in emManager.selectedButtons)
                        {
                            // Reads the ComboBox's Text, which the editable part keeps in sync,
                            // and writes that same label to every selected button.
                            btn.Setting.Label = this.ComboBox_LabelText.Text;
                            btn.updateVisual(true);
                        }
                    };

                    textBox.PreviewTouchDown += (touchSender, touchArgs) =>
                    {
                        if (isCtrlValueInitializing) return;

                        // A touch on the label box opens the on-screen keyboard, except while
                        // values are being loaded.
                        OutsideProgram.OpenTouchKeyboardOnTextBox();
                    };
                }


            };


            // The empty first item offers a blank label. Each following item is one key name from
            // KeySetComboBox.keyNameMap, so a label can be picked from the key names.
            this.ComboBox_LabelText.Items.Add(new TextBlock());
            foreach (var cp in KeySetComboBox.keyNameMap)
            {
                TextBlock tb = new TextBlock();
                tb.Text = cp.Key;
                this.ComboBox_LabelText.Items.Add(tb);
            }
            this.UpDown_FontSize.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // Font size is copied as is from the control to each selected button.
                        btn.Setting.LabelFontSize = upDnCtrl.Value;
                        btn.updateVisual(true);
                    }
            };
            this.ComboBox_FontWeight.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                ComboBox cBox = sender as ComboBox;
                if (cBox == null) return;

                // Each font weight item is a TextBlock whose own FontWeight is the value applied.
                // setValueToDialog finds the item to select by the same property.
                TextBlock tb = cBox.SelectedItem as TextBlock;
                if (tb == null) return;

                foreach (var btn in emManager.selectedButtons)
                {
                    btn.Setting.LabelFontWeight = tb.FontWeight;
                    btn.updateVisual(true);
                }
            };
            this.ColorPicker_FontColor.colorPicked += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                ColorPickerButton cpBtn = sender as ColorPickerButton;
                if (cpBtn != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        btn.Setting.LabelColor = cpBtn.PickedColor;
                        btn.updateVisual(true);
                    }
            };

            this.ComboBox_ButtonAttributes.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                ComboBox cBox = sender as ComboBox;
                if (cBox == null) return;

                foreach (var btn in emManager.selectedButtons)
                {
                    // The combo index is cast directly to ButtonAttributes, so the item order must
                    // match the enum's values.
                    btn.Setting.Attribute = (ButtonAttributes)cBox.SelectedIndex;

                    if (btn.Setting.Attribute == ButtonAttributes.Plate)
                    {
                        Grid grid = emManager.mainWindow.MainGrid;

                        // A Plate is moved to index 0 of the grid's children. With equal z-index,
                        // WPF draws earlier children first, so the plate sits behind every other
                        // button. Choosing another attribute later does not move it back.
                        grid.Children.Remove(btn);
                        grid.Children.Insert(0, btn);
                    }
                }
            };
            this.UpDown_Angle.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // Angle changes only the transform, so updateTransform is called instead
                        // of updateVisual.
                        btn.Setting.Angle = upDnCtrl.Value;
                        btn.updateTransform();
                    }

            };
            this.UpDown_ZoomFactor.ValueChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                UpDownControl upDnCtrl = sender as UpDownControl;
                if (upDnCtrl != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // The control holds percent and the setting holds a factor: 150 becomes
                        // 1.5.
                        btn.Setting.ZoomFactor = upDnCtrl.Value / 100.0;
                        btn.updateTransform();
                    }
            };
            this.ComboBox_HorizontalAlignment.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                ComboBox alignBox = sender as ComboBox;

                if (alignBox != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // WPF's HorizontalAlignment values are Left 0, Center 1, Right 2, which
                        // match the combo's item order, so the int comparison detects a real
                        // change.
                        if ((int)btn.Setting.HorizontalAlignment != alignBox.SelectedIndex)
                        {
                            double actualWidth = emManager.mainWindow.MainGrid.ActualWidth;
                            double btnActualW = btn.ActualWidth;
                            double oppositeMargin;
                            double centerLeft;
                            double marginTop = btn.Setting.Margin.Top;
                            double centerRight;
                            double marginBottom = btn.Setting.Margin.Bottom;
                            // The button's real distances to the grid edges. The new margins are
                            // derived from them so the button stays where it is on screen while
                            // its anchor changes.
                            Thickness trueMargin = btn.getTrueMargin(emManager.mainWindow.MainGrid);

                            switch (btn.Setting.HorizontalAlignment)
                            {
                                case HorizontalAlignment.Left:
                                    if (alignBox.SelectedIndex == 1)
                                    {
                                        // Left to Center: the centre offset is half the button
                                        // width minus half the grid width plus the distance to the
                                        // right edge. Example: grid 800, button 100, right gap 500
                                        // gives centerRight = 500 - 400 + 50 = 150, so the left
                                        // margin is -150. The opposite sign on the other side keeps
                                        // the button off-centre by that amount.
                                        centerRight = trueMargin.Right - actualWidth / 2;
                                        centerRight += btnActualW / 2;
                                        oppositeMargin = -centerRight;
                                        btn.Setting.HorizontalAlignment = HorizontalAlignment.Center;
                                        btn.Setting.Margin = new Thickness(oppositeMargin, marginTop, centerRight, marginBottom);
                                    }
                                    else if (alignBox.SelectedIndex == 2)
                                    {
                                        btn.Setting.HorizontalAlignment = HorizontalAlignment.Right;
                                        // Anchored right, the distance to the right edge becomes
                                        // the only horizontal margin. Switching from Center to
                                        // Right does the same.
                                        btn.Setting.Margin = new Thickness(0, marginTop, trueMargin.Right, marginBottom);
                                    }
                                    break;

                                case HorizontalAlignment.Center:
                                    if (alignBox.SelectedIndex == 0)
                                    {
                                        btn.Setting.HorizontalAlignment = HorizontalAlignment.Left;
                                        // Switching to Left keeps only the measured distance from
                                        // the left edge as the horizontal margin.
                                        btn.Setting.Margin = new Thickness(trueMargin.Left, marginTop, 0, marginBottom);
                                    }
                                    else if (alignBox.SelectedIndex == 2)
                                    {
                                        btn.Setting.HorizontalAlignment = HorizontalAlignment.Right;
                                        btn.Setting.Margin = new Thickness(0, marginTop, trueMargin.Right, marginBottom);
                                    }
                                    break;

                                case HorizontalAlignment.Right:
                                    if (alignBox.SelectedIndex == 0)
                                    {
                                        btn.Setting.HorizontalAlignment = HorizontalAlignment.Left;
                                        btn.Setting.Margin = new Thickness(trueMargin.Left, marginTop, 0, marginBottom);
                                    }
                                    else if (alignBox.SelectedIndex == 1)
                                    {
                                        // Right to Center: grid 800, button 100, right gap 100
                                        // gives centerLeft = 400 - 100 - 100 + 50 = 250. The left
                                        // margin of 250 moves the button right of centre, and the
                                        // right margin is the negative value.
                                        centerLeft = actualWidth / 2 - trueMargin.Right - btnActualW;
                                        centerLeft += btnActualW / 2;
                                        oppositeMargin = -centerLeft;
                                        btn.Setting.HorizontalAlignment = HorizontalAlignment.Center;
                                        btn.Setting.Margin = new Thickness(centerLeft, marginTop, oppositeMargin, marginBottom);
                                    }
                                    break;
                            }

                            // A button whose alignment is Stretch matches no case and keeps its
                            // margin, but it is still redrawn.
                            btn.updateVisual(true);
                        }
                    }
            };
            this.ComboBox_VerticalAlignment.SelectionChanged += (sender, e) =>
            {
                if (isCtrlValueInitializing) return;

                ComboBox alignBox = sender as ComboBox;
                if (alignBox != null)
                    foreach (var btn in emManager.selectedButtons)
                    {
                        // VerticalAlignment values Top 0, Center 1, Bottom 2 match the combo's
                        // item order, just as in the horizontal handler.
                        if ((int)btn.Setting.VerticalAlignment != alignBox.SelectedIndex)
                        {
                            double actualHeight = emManager.mainWindow.MainGrid.ActualHeight;
                            double btnActualH = btn.ActualHeight;
                            double marginLeft = btn.Setting.Margin.Left;
                            double centerTop;
                            double marginRight = btn.Setting.Margin.Right;
                            double centerBottom;
                            Thickness trueMargin = btn.getTrueMargin(emManager.mainWindow.MainGrid);

                            switch (btn.Setting.VerticalAlignment)
                            {
                                case VerticalAlignment.Top:
                                    if (alignBox.SelectedIndex == 1)
                                    {
                                        // Top to Center, mirrored from the horizontal case.
                                        // Example: grid height 600, button 60, bottom gap 400
                                        // gives centerBottom = 400 - 300 + 30 = 130, so the top
                                        // margin is -130.
                                        centerBottom = trueMargin.Bottom - actualHeight / 2;
                                        centerBottom += btnActualH / 2;
                                        centerTop = -centerBottom;
                                        btn.Setting.VerticalAlignment = VerticalAlignment.Center;
                                        btn.Setting.Margin = new Thickness(marginLeft, centerTop, marginRight, centerBottom);
                                    }
                                    else if (alignBox.SelectedIndex == 2)
                                    {
                                        btn.Setting.VerticalAlignment = VerticalAlignment.Bottom;
                                        // Anchored to the bottom, only the measured bottom
                                        // distance is kept as the vertical margin. The left and
                                        // right margins are left untouched.
                                        btn.Setting.Margin = new Thickness(marginLeft, 0, marginRight, trueMargin.Bottom);
                                    }
                                    break;

                                case VerticalAlignment.Center:
                                    if (alignBox.SelectedIndex == 0)
                                    {
                                        btn.Setting.VerticalAlignment = VerticalAlignment.Top;
                                        // Switching to Top keeps the measured top distance and
                                        // clears the bottom margin.
                                        btn.Setting.Margin = new Thickness(marginLeft, trueMargin.Top, marginRight, 0);
                                    }
                                    else if (alignBox.SelectedIndex == 2)
                                    {
                                        btn.Setting.VerticalAlignment = VerticalAlignment.Bottom;
                                        btn.Setting.Margin = new Thickness(marginLeft, 0, marginRight, trueMargin.Bottom);
                                    }
                                    break;

                                case VerticalAlignment.Bottom:
                                    if (alignBox.SelectedIndex == 0)
                                    {
                                        btn.Setting.VerticalAlignment = VerticalAlignment.Top;
                                        btn.Setting.Margin = new Thickness(marginLeft, trueMargin.Top, marginRight, 0);
                                    }
                                    else if (alignBox.SelectedIndex == 1)
                                    {
                                        // Bottom to Center. Example: grid height 600, button 60,
                                        // bottom gap 100 gives centerTop = 300 - 100 - 60 + 30 = 170.
                                        centerTop = actualHeight / 2 - trueMargin.Bottom - btnActualH;
                                        centerTop += btnActualH / 2;
                                        centerBottom = -centerTop;
                                        btn.Setting.VerticalAlignment = VerticalAlignment.Center;
                                        btn.Setting.Margin = new Thickness(marginLeft, centerTop, marginRight, centerBottom);
                                    }
                                    break;
                            }

                            btn.updateVisual(true);
                        }
                    }
            };
        }

        /// <summary>
        /// Loads the selection into the controls with the flag raised, so none of the writes reach
        /// the buttons. With several buttons selected, the shape, font weight, attribute and
        /// alignment combos go blank (-1) when the values differ. Numbers, colours and the label
        /// show the first button's values. The key combos are cleared and disabled.
        /// </summary>
        public void setValueToDialog()
        {
            isCtrlValueInitializing = true;
            bool isMulti;

            // Any count other than 1, including 0, counts as multi here. An empty selection then
            // returns below.
            if (emManager.selectedButtons.Count == 1)
                isMulti = false;
            else
                isMulti = true;


            List<ButtonSetting> settingList = new List<ButtonSetting>();
            foreach (var btn in emManager.selectedButtons)
                settingList.Add(btn.Setting);
            // With no selected button, nothing is loaded.
            if (settingList.Count < 1) return;
            //--------ここまでが共通処理

            if (isMulti)
            {
                if (!settingList.All(s => s.Shape == settingList[0].Shape))
                    ComboBox_ButtonShapes.SelectedIndex = -1;
                else
                    ComboBox_ButtonShapes.SelectedIndex = (int)settingList[0].Shape;
            }
            else
            {
                // The direct cast relies on the shape enum's values matching the order the shape
                // handler decodes: 0 Circle, 1 Rect, 2 Polygon, 3 Image.
                ComboBox_ButtonShapes.SelectedIndex = (int)settingList[0].Shape;
            }

            UpDown_Width.Value = (int)settingList[0].Width;
            UpDown_Height.Value = (int)settingList[0].Height;
            UpDown_CornerRadius.Value = (int)settingList[0].CornerRadius;

            // Builds the vertex text in the format the polygon parser reads, each pair followed by
            // a space. For example, vertices (45,0) and (90,75) give "45,0 90,75 ". The box is
            // filled under the flag, so this does not re-parse the text into the button.
            string str = "";
            foreach (var vertex in settingList[0].VertexList)
                str += String.Format("{0},{1} ", vertex.X, vertex.Y);

            TextBox_PolygonVertexList.Text = str;
            // The image width box takes the setting's Width. Height is not shown, since it follows
            // from the aspect ratio.
            UpDown_ImgWidth.Value = (int)settingList[0].Width;
            // Runs after the shape index is set, because the panel choice depends on that index.
            setShapeSettingControls();


            if (isMulti)
            {
                // With several buttons selected, the key combos are cleared and locked, since
                // their handlers write only to the first button.
                KeySetComboBox_KeyAssign.Core.SelectedIndex = -1;
                KeySetComboBox_AdditionalKey1.Core.SelectedIndex = -1;
                KeySetComboBox_AdditionalKey2.Core.SelectedIndex = -1;
                KeySetComboBox_AdditionalKey3.Core.SelectedIndex = -1;
                KeySetComboBox_AdditionalKey4.Core.SelectedIndex = -1;

                KeySetComboBox_KeyAssign.Core.IsEnabled = false;
                KeySetComboBox_AdditionalKey1.Core.IsEnabled = false;
                KeySetComboBox_AdditionalKey2.Core.IsEnabled = false;
                KeySetComboBox_AdditionalKey3.Core.IsEnabled = false;
                KeySetComboBox_AdditionalKey4.Core.IsEnabled = false;
            }
            else
            {
                // For a single button, each of the five ConvertKeys slots is shown in its combo
                // and the combos are enabled.
                KeySetComboBox_KeyAssign.SelectedKey = settingList[0].ConvertKeys[0];
                KeySetComboBox_AdditionalKey1.SelectedKey = settingList[0].ConvertKeys[1];
                KeySetComboBox_AdditionalKey2.SelectedKey = settingList[0].ConvertKeys[2];
                KeySetComboBox_AdditionalKey3.SelectedKey = settingList[0].ConvertKeys[3];
                KeySetComboBox_AdditionalKey4.SelectedKey = settingList[0].ConvertKeys[4];

                KeySetComboBox_KeyAssign.Core.IsEnabled = true;
                KeySetComboBox_AdditionalKey1.Core.IsEnabled = true;
                KeySetComboBox_AdditionalKey2.Core.IsEnabled = true;
                KeySetComboBox_AdditionalKey3.Core.IsEnabled = true;
                KeySetComboBox_AdditionalKey4.Core.IsEnabled = true;
            }
            UpDown_KeyRepeatDelay.Value = settingList[0].RepeatDelay;
            UpDown_KeyRepeatInterval.Value = settingList[0].RepeatInterval;

            ColorPicker_ButtonColor.PickedColor = settingList[0].Color;
            ColorPicker_PressedButtonColor.PickedColor = settingList[0].PressedColor;
            ColorPicker_BorderColor.PickedColor = settingList[0].BorderColor;
            // Math.Round avoids floating-point truncation: 0.29 * 100 is 28.999999999999996 in
            // double, which a plain cast would turn into 28 instead of 29.
            UpDown_ButtonOpacity.Value = (int)Math.Round(settingList[0].Opacity * 100);
            // Truncated, not rounded: a thickness of 1.5 shows as 15.
            UpDown_BorderThickness.Value = (int)(settingList[0].BorderThickness * 10);

            // Set under the flag so the label TextChanged handler does not copy this label onto
            // every selected button.
            ComboBox_LabelText.Text = settingList[0].Label;
            UpDown_FontSize.Value = settingList[0].LabelFontSize;

            if (isMulti)
            {
                if (!settingList.All(s => s.LabelFontWeight == settingList[0].LabelFontWeight))
                    ComboBox_FontWeight.SelectedIndex = -1;
                else
                    foreach (TextBlock tb in ComboBox_FontWeight.Items)
                        if (settingList[0].LabelFontWeight == tb.FontWeight)
                        {
                            ComboBox_FontWeight.SelectedItem = tb;
                            break;
                        }
            }
            else
            {
                foreach (TextBlock tb in ComboBox_FontWeight.Items)
                    if (settingList[0].LabelFontWeight == tb.FontWeight)
                    {
                        ComboBox_FontWeight.SelectedItem = tb;
                        break;
                    }
            }

            ColorPicker_FontColor.PickedColor = settingList[0].LabelColor;

            if (isMulti)
            {
                if (!settingList.All(s => s.Attribute == settingList[0].Attribute))
                    ComboBox_ButtonAttributes.SelectedIndex = -1;
                else
                    ComboBox_ButtonAttributes.SelectedIndex = (int)settingList[0].Attribute;
            }
            else
                ComboBox_ButtonAttributes.SelectedIndex = (int)settingList[0].Attribute;

            UpDown_Angle.Value = (int)settingList[0].Angle;
            // Rounded for the same reason as opacity: a factor of 1.5 shows as 150.
            UpDown_ZoomFactor.Value = (int)Math.Round(settingList[0].ZoomFactor * 100);
            if (isMulti)
            {
                if (!settingList.All(s => s.HorizontalAlignment == settingList[0].HorizontalAlignment))
                    ComboBox_HorizontalAlignment.SelectedIndex = -1;
                else
                    switch (settingList[0].HorizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            ComboBox_HorizontalAlignment.SelectedIndex = 0;
                            break;
                        case HorizontalAlignment.Center:
                            ComboBox_HorizontalAlignment.SelectedIndex = 1;
                            break;
                        case HorizontalAlignment.Right:
                            ComboBox_HorizontalAlignment.SelectedIndex = 2;
                            break;
                        // Stretch, or any other value, leaves the combo's selection unchanged.
                        default:
                            break;
                    }
            }
            else
                switch (settingList[0].HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        ComboBox_HorizontalAlignment.SelectedIndex = 0;
                        break;
                    case HorizontalAlignment.Center:
                        ComboBox_HorizontalAlignment.SelectedIndex = 1;
                        break;
                    case HorizontalAlignment.Right:
                        ComboBox_HorizontalAlignment.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }


            if (isMulti)
            {
                if (!settingList.All(s => s.VerticalAlignment == settingList[0].VerticalAlignment))
                    ComboBox_VerticalAlignment.SelectedIndex = -1;
                else
                    switch (settingList[0].VerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            ComboBox_VerticalAlignment.SelectedIndex = 0;
                            break;
                        case VerticalAlignment.Center:
                            ComboBox_VerticalAlignment.SelectedIndex = 1;
                            break;
                        case VerticalAlignment.Bottom:
                            ComboBox_VerticalAlignment.SelectedIndex = 2;
                            break;
                        default:
                            break;
                    }
            }
            else
                switch (settingList[0].VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        ComboBox_VerticalAlignment.SelectedIndex = 0;
                        break;
                    case VerticalAlignment.Center:
                        ComboBox_VerticalAlignment.SelectedIndex = 1;
                        break;
                    case VerticalAlignment.Bottom:
                        ComboBox_VerticalAlignment.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }
            // Handlers become active again only here, after every control has been written.
            isCtrlValueInitializing = false;
        }

        /// <summary>
        /// Chooses which shape-specific panel is visible. With one button it goes by the shape
        /// combo: 2 shows the polygon panel, 3 shows the image panel, and anything else shows the
        /// circle/rect panel. With several buttons the circle/rect panel is the default, no panel
        /// shows when all are polygons, and the image panel shows when all are images. With no
        /// selection the panels keep their current visibility.
        /// </summary>
        public void setShapeSettingControls()
        {
            int selIndex = ComboBox_ButtonShapes.SelectedIndex;

            if (emManager.selectedButtons.Count == 1)
            {
                if (selIndex == 2 && emManager.selectedButtons.Count == 1)
                {
                    Grid_ShapeSetting_Polygon.Visibility = Visibility.Visible;
                    Grid_ShapeSetting_Circle_Rect.Visibility = Visibility.Hidden;
                    Grid_ShapeSetting_Image.Visibility = Visibility.Hidden;
                }
                else if (selIndex == 3 && emManager.selectedButtons.Count == 1)
                {
                    Grid_ShapeSetting_Polygon.Visibility = Visibility.Hidden;
                    Grid_ShapeSetting_Circle_Rect.Visibility = Visibility.Hidden;
                    Grid_ShapeSetting_Image.Visibility = Visibility.Visible;
                }
                else
                {
                    Grid_ShapeSetting_Polygon.Visibility = Visibility.Hidden;
                    Grid_ShapeSetting_Circle_Rect.Visibility = Visibility.Visible;
                    Grid_ShapeSetting_Image.Visibility = Visibility.Hidden;
                }
            }
            else if (emManager.selectedButtons.Count > 1)
            {
                Grid_ShapeSetting_Polygon.Visibility = Visibility.Hidden;
                Grid_ShapeSetting_Circle_Rect.Visibility = Visibility.Visible;
                Grid_ShapeSetting_Image.Visibility = Visibility.Hidden;
                if (emManager.selectedButtons.All(s => s.Setting.Shape == ButtonSetting.ButtonShapes.Polygon))
                    Grid_ShapeSetting_Circle_Rect.Visibility = Visibility.Hidden;//多角形の時は使われていないので
                else if (emManager.selectedButtons.All(s => s.Setting.Shape == ButtonSetting.ButtonShapes.Image))
                {
                    Grid_ShapeSetting_Image.Visibility = Visibility.Visible;
                    Grid_ShapeSetting_Circle_Rect.Visibility = Visibility.Hidden;
                }
            }

            // The corner radius row appears when at least one selected button is a Rect, since the
            // radius handler changes only Rect buttons.
            if (emManager.selectedButtons.Any(s => s.Setting.Shape == ButtonSetting.ButtonShapes.Rect))
                StackPanel_CornerRadius.Visibility = Visibility.Visible;
            else
                StackPanel_CornerRadius.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Moves the whole selection by one step, but only if every button stays in bounds. The
        /// first loop checks all buttons and returns before anything moves if any would leave the
        /// grid. The second loop then moves them all.
        /// </summary>
        private void MoveButtons(double horizontalValue, double verticalValue)
        {
            // Speed tiers: counts 0..10 move 1 unit, 11..29 move 5 units, 30 and above move 10.
            if (10 < repeatButtonCnt && repeatButtonCnt < 30)
            {
                horizontalValue *= 5;
                verticalValue *= 5;
            }
            else if (repeatButtonCnt >= 30)
            {
                horizontalValue *= 10;
                verticalValue *= 10;
            }

            foreach (var btn in emManager.selectedButtons)
            {
                // A move adds the step to the left and top margins and takes it from the right and
                // bottom. Each alignment reads the margin on its own anchored side.
                double left = btn.Margin.Left + horizontalValue;
                double top = btn.Margin.Top + verticalValue;
                double right = btn.Margin.Right - horizontalValue;
                double bottom = btn.Margin.Bottom - verticalValue;

                //画面外に出そうになったら移動処理の実行キャンセル.
                double trueActualWidthH = btn.ActualWidth / 2;
                double trueActualHeightH = btn.ActualHeight / 2;
                double MainGridWidth = emManager.mainWindow.MainGrid.ActualWidth;
                double MainGridHeight = emManager.mainWindow.MainGrid.ActualHeight;

                if (btn.HorizontalAlignment == HorizontalAlignment.Left)
                {
                    // For Left alignment the left margin must stay between minus half the button
                    // width and the grid width minus half the button width. This keeps the
                    // button's centre inside the grid. Example: grid 800, button 100 allows left
                    // margins from -50 to 750.
                    if (left < -trueActualWidthH || left > MainGridWidth - trueActualWidthH) return;
                }
                else if (btn.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    if (right < -trueActualWidthH || right > MainGridWidth - trueActualWidthH) return;
                }
                else if (btn.HorizontalAlignment == HorizontalAlignment.Center)
                {
                    // A centred button's left margin holds its offset from the centre line and may
                    // range over half the grid width each way. With a grid width of 800 that is
                    // -400 to 400.
                    if (left < -MainGridWidth / 2 || left > MainGridWidth / 2) return;
                }

                if (btn.VerticalAlignment == VerticalAlignment.Top)
                {
                    if (top < -trueActualHeightH || top > MainGridHeight - trueActualHeightH) return;
                }
                else if (btn.VerticalAlignment == VerticalAlignment.Bottom)
                {
                    // Bottom alignment applies the same centre-inside rule to the bottom margin,
                    // which shrinks as the button moves down.
                    if (bottom < -trueActualHeightH || bottom > MainGridHeight - trueActualHeightH) return;
                }
                else if (btn.VerticalAlignment == VerticalAlignment.Center)
                {
                    if (top < -MainGridHeight / 2 || top > MainGridHeight / 2) return;
                }

            }

            foreach (var btn in emManager.selectedButtons)
            {
                // Every button gets the same scaled step, so the selection keeps its shape while
                // it moves.
                btn.move(horizontalValue, verticalValue);
            }
            // The snap guide's own margin is shifted by the same amounts as the buttons, so the
            // guide lines redrawn next match the moved selection.
            emManager.snapGuide.moveBtnsMargin.Left += horizontalValue;
            emManager.snapGuide.moveBtnsMargin.Right -= horizontalValue;
            emManager.snapGuide.moveBtnsMargin.Top += verticalValue;
            emManager.snapGuide.moveBtnsMargin.Bottom -= verticalValue;
            emManager.snapGuide.applySnapGuideLine(0.5, false);
            // The counter grows only after a move that happened. A blocked move keeps the current
            // speed tier.
            repeatButtonCnt++;
        }

    }
}
