/*
 * Saves the main window's current button layout into a folder named by the user, either a new name
 * typed in or an existing folder picked from a list. initValue has to run before the dialog is
 * shown: it restores the last save mode, proposes a date-based name that no folder uses yet, fills
 * the overwrite list from the UserLayout folder and preselects the last loaded layout. On Save the
 * name is checked, the choice is stored in the main window's settings, the layout is written as
 * layout.xml, and after the dialog hides, a 160-pixel-wide screenshot of the current monitor is
 * written beside it as ss.png. Closing only hides the window, so one instance and its handlers are
 * reused.
 */
using ScreenGamePad.CommonControl;
using ScreenGamePad.EditMode;
using ScreenGamePad.Util;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace ScreenGamePad.Layout
{
    public partial class LayoutSaveDialog : Window
    {
        public LayoutSaveDialog(MainWindow _mainWindow)
        {
            InitializeComponent();
            mainWindow = _mainWindow;

            this.MouseLeftButtonDown += (sender, e) =>
            {
                // DragMove throws unless the left button is down, so the handler returns early for
                // any other state.
                if (e.ButtonState != MouseButtonState.Pressed)
                { return; }
                this.DragMove();
            };
            DialogHeader.OnCloseButtonClick += (sender, e) =>
            {
                this.Hide();
            };
            Button_Cancel.Click += (sender, e) =>
            {
                this.Hide();
            };
            // The size read right after InitializeComponent is restored on every left-button
            // release, which undoes any resize the user makes.
            defaultWndSize = new System.Windows.Size(this.Width, this.Height);
            this.PreviewMouseLeftButtonUp += (sender, e) =>
            {
                this.Width = defaultWndSize.Width;
                this.Height = defaultWndSize.Height;
            };

            RadioButton_AsNewFile.Click += (sender, e) =>
            {
                updateEnabled();
            };
            RadioButton_OverWrite.Click += (sender, e) =>
            {
                updateEnabled();
            };
            TextBox_LayoutName.PreviewTouchDown += (sender, e) => OutsideProgram.OpenTouchKeyboardOnTextBox();

            Button_Save.Click += (sender, e) =>
            {
                // Paths are built from the executable's folder, the same base that saveToXmlFile
                // prefixes to its relative directory.
                string exeDirPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                string layoutName = "";

                if (RadioButton_AsNewFile.IsChecked == true)
                {
                    layoutName = TextBox_LayoutName.Text;
                    // Only a typed name is checked against existing folders; declining the prompt
                    // cancels the save, while a name from the overwrite list is an existing folder
                    // by choice.
                    if (Directory.Exists(exeDirPath + "\\UserLayout\\" + layoutName))
                    {
                        System.Media.SystemSounds.Exclamation.Play();
                        if (new CustomMessageBox("確認", layoutName + "\nは既に存在しています。上書きしてよろしいですか？", true, 300, 150).ShowDialog() == false)
                        { return; }
                    }
                }
                else
                {
                    TextBlock selectedTextBlock = ComboBox_OverWriteLayoutName.SelectedItem as TextBlock;
                    if (selectedTextBlock != null)
                    {
                        layoutName = selectedTextBlock.Text;
                    }
                }
                // An empty text box, or no selection in the overwrite list, ends the save with no
                // message.
                if (layoutName == "")
                { return; }

                // Preset names are refused even if no folder with that name exists, so a user
                // layout never shadows a built-in one; so are names that cannot be a folder name.
                if (PresetLayouts.PresetLayoutList.Any(s => s.name == layoutName) || layoutName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    System.Media.SystemSounds.Exclamation.Play();
                    new CustomMessageBox("エラー", "このレイアウト名は使用できません。", false, 300, 150).ShowDialog();
                    return;
                }

                // The mode is stored as 0 for a new name and 1 for overwrite, the values initValue
                // reads back; it and the name are recorded before the write, so they stay set even
                // if the write throws.
                if (RadioButton_AsNewFile.IsChecked == true)
                {
                    mainWindow.appSetting.lastOfLayoutSaveMethod = 0;
                }
                else { mainWindow.appSetting.lastOfLayoutSaveMethod = 1; }
                mainWindow.appSetting.lastLoadedLayoutName = layoutName;

                // The relative dirPath is completed and created by saveToXmlFile, which may also
                // repoint this snapshot's image buttons to copies inside the folder.
                LayoutSetting currentLayout = mainWindow.convertCurrentButtonsToLayoutSetting();
                string dirPath = "UserLayout\\" + layoutName;
                currentLayout.saveToXmlFile(dirPath, "layout.xml");

                mainWindow.appSetting.updateOrderedUserLayoutList();

                // Hiding comes before the capture; capturing first would put this dialog into the
                // thumbnail.
                this.Hide();

                using System.Drawing.Bitmap screenShotBitmap = ScreenShot.CaptureDesktop(MonitorUtil.GetCurrentMonitorRect(mainWindow));

                int newWidth = 160;
                // The height keeps the aspect ratio: a 1920x1080 capture gives 160 x 1080 / 1920 =
                // 90; the cast to double stops integer division from giving 0.
                int newHeight = (int)(screenShotBitmap.Height * ((double)newWidth / screenShotBitmap.Width));
                using System.Drawing.Bitmap resultBitmap = new System.Drawing.Bitmap(newWidth, newHeight);
                using var g = System.Drawing.Graphics.FromImage(resultBitmap);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(screenShotBitmap, 0, 0, newWidth, newHeight);
                // The folder already exists because saveToXmlFile created it, so the thumbnail
                // lands next to layout.xml.
                resultBitmap.Save(exeDirPath + "\\UserLayout\\" + layoutName + "\\ss.png", System.Drawing.Imaging.ImageFormat.Png);

                mainWindow.infoLabel.showInfo("現在のレイアウトを保存しました\r\nレイアウト名 : " + layoutName, 2, 10);
            };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close and only hiding keeps the instance alive for the next Show.
            this.Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        MainWindow mainWindow;
        System.Windows.Size defaultWndSize;

        public void initValue()
        {
            if (mainWindow.appSetting.lastOfLayoutSaveMethod == 0)
            { RadioButton_AsNewFile.IsChecked = true; }
            else { RadioButton_OverWrite.IsChecked = true; }

            string exeDirPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            string layoutDirPath = exeDirPath + "\\UserLayout";
            if (!Directory.Exists(layoutDirPath))
            {
                Directory.CreateDirectory(layoutDirPath);
            }
            // When the base name is taken, suffixes _1, _2 and so on are tried in order; if the
            // base name and base_1 exist, base_2 is proposed.
            string layoutName = DateTime.Now.ToString("yyyy_MMdd");
            int suffixIndex = 0;
            string baseName = layoutName;
            while (Directory.Exists(layoutDirPath + "\\" + layoutName))
            {
                suffixIndex++;
                layoutName = baseName + "_" + suffixIndex.ToString();
            }
            TextBox_LayoutName.Text = layoutName;

            string[] userLayoutDirs;
            try
            {
                // If listing fails or finds no folders, the method returns before the list is
                // rebuilt and before updateEnabled runs.
                userLayoutDirs = Directory.GetDirectories(exeDirPath + "\\UserLayout", "*", SearchOption.TopDirectoryOnly);
                if (userLayoutDirs.Length == 0)
                { return; }
            }
            catch { return; }

            // The list is rebuilt on each call, so folders saved since the last show appear.
            ComboBox_OverWriteLayoutName.Items.Clear();

            for (int i = 0; i < userLayoutDirs.Length; i++)
            {
                TextBlock tb = new TextBlock();
                tb.Text = Path.GetFileName(userLayoutDirs[i]);
                ComboBox_OverWriteLayoutName.Items.Add(tb);
            }

            // Items.Clear resets the selection, so when no folder matches the last loaded name
            // nothing is selected and an overwrite save stops on the empty name.
            for (int i = 0; i < ComboBox_OverWriteLayoutName.Items.Count; i++)
            {
                TextBlock itemTextBlock = ComboBox_OverWriteLayoutName.Items[i] as TextBlock;
                if (itemTextBlock != null)
                {
                    if (mainWindow.appSetting.lastLoadedLayoutName == itemTextBlock.Text)
                    {
                        ComboBox_OverWriteLayoutName.SelectedIndex = i;
                        break;
                    }
                }
            }

            updateEnabled();
        }

        /// <summary>
        /// Exactly one input is enabled, and it matches the radio state that the Save handler
        /// reads.
        /// </summary>
        private void updateEnabled()
        {
            if (RadioButton_AsNewFile.IsChecked == true)
            {
                TextBox_LayoutName.IsEnabled = true;
                ComboBox_OverWriteLayoutName.IsEnabled = false;
            }
            else
            {
                TextBox_LayoutName.IsEnabled = false;
                ComboBox_OverWriteLayoutName.IsEnabled = true;
            }
        }

    }
}
