/*
 * Shows user layouts and preset layouts on two tabs, each bound to an observable collection of
 * ListDataProperty items, and lets the user select, reorder, enable, rename, delete or load a
 * layout. initialize copies the ordered layout lists from the shared AppSetting into the
 * collections, loading each user layout's screenshot from disk, so it must run before each
 * showing. Reordering and check changes touch only the collections until Button_Close_Click writes
 * them back to AppSetting, while renames and deletes act on the UserLayout folders at once. A
 * close request only hides the window, so one instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ScreenGamePad.CommonControl;
using ScreenGamePad.Util;

namespace ScreenGamePad.Layout
{
    /// <summary>
    /// LayoutListDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LayoutListDialog : Window
    {
        /// <summary>
        /// Used only to switch the active layout through changeLayout when a layout is loaded.
        /// </summary>
        private MainWindow mainWindow;
        /// <summary>
        /// Settings object shared with the main window; initialize reads its ordered lists and
        /// window state, and Button_Close_Click overwrites both.
        /// </summary>
        private AppSetting appSetting;

        /// <summary>
        /// True only while setItemDataToEditArea is writing the edit controls.
        /// </summary>
        private bool isCtrlValueInitializing = false;

        /// <summary>
        /// Display order of this collection is the order written back to userOrderedLayoutList on
        /// close; LayoutName here is the layout's folder name.
        /// </summary>
        private ObservableCollection<ListDataProperty> userLayoutDataCollection = new ObservableCollection<ListDataProperty>();
        /// <summary>
        /// LayoutName here holds a preset's displayName, not its internal name, so saving and
        /// loading map it back by searching PresetLayoutList by displayName.
        /// </summary>
        private ObservableCollection<ListDataProperty> presetLayoutDataCollection = new ObservableCollection<ListDataProperty>();

        public LayoutListDialog(MainWindow _mainWindow)
        {
            this.InitializeComponent();
            this.mainWindow = _mainWindow;
            this.appSetting = _mainWindow.appSetting;

            // 枠なしウィンドウをドラッグできるようにする
            this.MouseLeftButtonDown += (sender, e) => { if (e.ButtonState == MouseButtonState.Pressed) this.DragMove(); };

            // カスタムウィンドウのヘッダーの閉じるボタンのイベント処理をここで行う
            this.DialogHeader.OnCloseButtonClick += (sender, e) => { this.Button_Close_Click(sender, e); };

            // Binding once here lets initialize clear and refill the collections later without
            // rebinding; the list boxes follow through collection change notifications.
            this.ListBox_UserLayoutList.ItemsSource = this.userLayoutDataCollection;
            this.ListBox_PresetLayoutList.ItemsSource = this.presetLayoutDataCollection;
        }

        /// <summary>
        /// Restores the saved size and tab, then rebuilds both collections from the freshly ordered
        /// lists in AppSetting.
        /// </summary>
        public void initialize()
        {
            if (this.appSetting.layoutListWindowState != null)
            {
                // 保存されたサイズが有効であれば復元します
                double newSizeWidth = this.appSetting.layoutListWindowState.windowSize.Width;
                double newSizeHeight = this.appSetting.layoutListWindowState.windowSize.Height;
                // A saved size smaller than the minimums is ignored and the XAML default of 600 by
                // 450 is kept.
                if (newSizeWidth >= this.MinWidth && newSizeHeight >= this.MinHeight)
                {
                    this.Width = newSizeWidth;
                    this.Height = newSizeHeight;
                }

                // Tab index 0 is the user tab and 1 the preset tab everywhere in this class.
                TabControl_LayoutType.SelectedIndex = this.appSetting.layoutListWindowState.selectedTabIndex;
            }

            // ユーザーレイアウトの一覧を更新します
            this.appSetting.updateOrderedUserLayoutList();
            // プリセットレイアウトの一覧を更新します
            this.appSetting.updateOrderedPresetLayoutList();

            // Clearing first keeps repeated initialize calls on the reused dialog from duplicating
            // items.
            this.userLayoutDataCollection.Clear();
            this.presetLayoutDataCollection.Clear();

            // User layouts live in subfolders of UserLayout beside the executable; a layout named
            // Race gives exeDir\UserLayout\Race\ss.png as its screenshot.
            string exeDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            foreach (AppSetting.OrderedLayout layout in this.appSetting.userOrderedLayoutList)
            {
                ListDataProperty newItem = new ListDataProperty(layout.name, layout.isEnabled);

                // レイアウトのスクリーンショット画像が存在すれば取得してデータを作成する
                string ssImagePath = exeDir + "\\UserLayout\\" + layout.name + "\\ss.png";
                // Without a screenshot file the item is still added, with SsImageSource left null.
                if (File.Exists(ssImagePath))
                {
                    try
                    {
                        BitmapImage imageSource = new BitmapImage();
                        using FileStream imagefileStream = File.OpenRead(ssImagePath);

                        imageSource.BeginInit();
                        // OnLoad decodes the whole image during EndInit, so the stream can be
                        // disposed when the try block ends and the file is not held open, which
                        // leaves the folder free to be renamed or deleted later.
                        imageSource.CacheOption = BitmapCacheOption.OnLoad;
                        imageSource.StreamSource = imagefileStream;
                        imageSource.EndInit();

                        newItem.SsImageSource = imageSource;
                    }
                    // 画像の読み込みに失敗した場合は無視する
                    catch { }
                }

                this.userLayoutDataCollection.Add(newItem);
            }

            foreach (AppSetting.OrderedLayout layout in this.appSetting.presetOrderedLayoutList)
            {
                // Presets show their display name and the image stored with the preset entry, not
                // a file from disk.
                ListDataProperty newItem = new ListDataProperty();
                newItem.LayoutName = PresetLayouts.PresetLayoutList.Find(s => s.name == layout.name).displayName;
                newItem.IsEnabled = layout.isEnabled;
                newItem.SsImageSource = PresetLayouts.PresetLayoutList.Find(s => s.name == layout.name).ssImageSource;

                this.presetLayoutDataCollection.Add(newItem);
            }
        }

        /// <summary>
        /// Cancelling keeps the instance alive for reuse; this path hides without saving the list
        /// data or window state, unlike Button_Close_Click.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            e.Cancel = true;
        }

        #region コントロールの挙動

        // 選択中のレイアウト情報を取得します
        private ListDataProperty getSelectedItemData()
        {
            // Reads the selection of whichever tab is active; any tab index other than 0 or 1
            // yields null.
            object selectedItem = null;
            if (TabControl_LayoutType.SelectedIndex == 0)
            {
                selectedItem = this.ListBox_UserLayoutList.SelectedItem;
            }
            else if (TabControl_LayoutType.SelectedIndex == 1)
            {
                selectedItem = this.ListBox_PresetLayoutList.SelectedItem;
            }

            if (selectedItem == null)
            {
                return null;
            }
            return (ListDataProperty)selectedItem;
        }

        // 編集エリアにアイテムの情報をセットします
        private void setItemDataToEditArea()
        {
            // Refreshes the name box and check box from the active tab's selection and enables or
            // disables the user-only controls.
            this.isCtrlValueInitializing = true;
            object selectedItem = null;

            if (TabControl_LayoutType.SelectedIndex == 0)
            {
                selectedItem = this.ListBox_UserLayoutList.SelectedItem;
                // Renaming and deleting are offered only on the user tab; on the preset tab these
                // controls are disabled.
                this.TextBox_LayoutName.IsEnabled = true;
                this.Button_Delete.IsEnabled = true;
                this.Button_LayoutNameApply.IsEnabled = true;
            }
            else if (TabControl_LayoutType.SelectedIndex == 1)
            {
                selectedItem = this.ListBox_PresetLayoutList.SelectedItem;
                this.TextBox_LayoutName.IsEnabled = false;
                this.Button_Delete.IsEnabled = false;
                this.Button_LayoutNameApply.IsEnabled = false;
            }

            // With nothing selected the name box is emptied and the check box cleared.
            if (selectedItem == null)
            {
                this.TextBox_LayoutName.Text = "";
                this.CheckBox_IsTarget.IsChecked = false;
            }
            else
            {
                ListDataProperty itemData = (ListDataProperty)selectedItem;
                this.TextBox_LayoutName.Text = itemData.LayoutName;
                this.CheckBox_IsTarget.IsChecked = itemData.IsEnabled;
            }

            this.isCtrlValueInitializing = false;
        }

        // 編集エリアの情報をアイテムにセットします
        private void setEditAreaToItemData()
        {
            ListDataProperty itemData = getSelectedItemData();
            if (itemData != null)
            {
                // The name is changed only by Button_LayoutNameApply_Click, which renames the folder.
                // IsChecked is nullable; .Value relies on the check box never being three-state.
                itemData.IsEnabled = this.CheckBox_IsTarget.IsChecked.Value;
            }
        }

        // 一覧のリストの情報をアプリ設定に反映させます
        private void applyListDataToAppSetting()
        {
            // Rebuilds both lists in collection order, so reordering and check changes made in the
            // dialog reach the settings only here.
            this.appSetting.userOrderedLayoutList.Clear();
            foreach (ListDataProperty data in this.userLayoutDataCollection)
            {
                this.appSetting.userOrderedLayoutList.Add(new AppSetting.OrderedLayout(data.LayoutName, data.IsEnabled));
            }

            this.appSetting.presetOrderedLayoutList.Clear();
            foreach (ListDataProperty data in this.presetLayoutDataCollection)
            {
                // Maps the display name back to the preset's internal name; Find takes the first
                // match, so display names are expected to be unique.
                string presetName = PresetLayouts.PresetLayoutList.Find(s => s.displayName == data.LayoutName).name;
                this.appSetting.presetOrderedLayoutList.Add(new AppSetting.OrderedLayout(presetName, data.IsEnabled));
            }
            // Re-ordering runs again on the rebuilt lists, as initialize does before reading them.
            this.appSetting.updateOrderedUserLayoutList();
            this.appSetting.updateOrderedPresetLayoutList();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 子のリストボックスから伝わってきた SelectionChanged イベントは無視する
            if (e.OriginalSource is TabControl == false)
            {
                return;
            }
            // Each list box keeps its own selection, so switching tabs shows the newly visible
            // list's selected item.
            setItemDataToEditArea();
        }

        // 使用できるレイアウト一覧の WrapPanel の横幅を変更します
        private void OnUserLayoutListBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Setting the WrapPanel width to the scroll viewer's visible width makes items wrap
            // into rows instead of running off to the right.
            ScrollViewer scrollView = (ScrollViewer)FindControl(this.ListBox_UserLayoutList, typeof(ScrollViewer));
            WrapPanel wrapPanel = (WrapPanel)FindControl(this.ListBox_UserLayoutList, typeof(WrapPanel));
            wrapPanel.Width = scrollView.ActualWidth;
        }

        private void OnPresetLayoutListBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScrollViewer scrollView = (ScrollViewer)FindControl(this.ListBox_PresetLayoutList, typeof(ScrollViewer));
            WrapPanel wrapPanel = (WrapPanel)FindControl(this.ListBox_PresetLayoutList, typeof(WrapPanel));
            wrapPanel.Width = scrollView.ActualWidth;
        }

        /// <summary>
        /// Depth-first search of the visual tree, returning obj itself or the first descendant
        /// whose exact runtime type equals controlType; subclasses don't match, and null comes back
        /// when nothing matches or obj is null.
        /// </summary>
        private DependencyObject FindControl(DependencyObject obj, Type controlType)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.GetType() == controlType)
            {
                return obj;
            }
            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                DependencyObject ret = this.FindControl(child, controlType);
                if (ret != null && ret.GetType() == controlType)
                {
                    return ret;
                }
            }
            return null;
        }

        private void ListBox_UserLayoutList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setItemDataToEditArea();
        }

        private void ListBox_PresetLayoutList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setItemDataToEditArea();
        }

        /// <summary>
        /// Double-clicking an item loads it and closes the dialog, the same as the Load button.
        /// </summary>
        private void LayoutListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Button_Load_Click(sender, null);
        }

        private void TextBox_LayoutName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        // フォーカス中のテキストボックスでEnterキーが入力されたら
        private void TextBox_LayoutName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // テキストの変更を適用する
                this.Button_LayoutNameApply_Click(sender, null);
            }
        }

        private void TextBox_LayoutName_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // タッチキーボードを起動します
            OutsideProgram.OpenTouchKeyboardOnTextBox();
        }

        /// <summary>
        /// The check state is copied to the selected item immediately, but reaches AppSetting only
        /// when the dialog is closed.
        /// </summary>
        private void CheckBox_IsTarget_Click(object sender, RoutedEventArgs e)
        {
            this.setEditAreaToItemData();
        }

        /// <summary>
        /// Renames the selected user layout's folder to the text in the name box. For example,
        /// renaming A to B fails with a message if exeDir\UserLayout\B exists; otherwise A is moved
        /// to B and the list item becomes B.
        /// </summary>
        private void Button_LayoutNameApply_Click(object sender, RoutedEventArgs e)
        {
            ListDataProperty selectedItem = getSelectedItemData();
            if (selectedItem == null)
            {
                return;
            }

            string exeDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            string oldName = exeDir + "\\UserLayout\\" + selectedItem.LayoutName;
            string newName = exeDir + "\\UserLayout\\" + this.TextBox_LayoutName.Text;

            // Comparing full paths means unchanged text does nothing.
            if (oldName == newName)
            {
                return;
            }

            // An existing target folder stops the rename with an error message, leaving both disk
            // and list unchanged.
            if (Directory.Exists(newName))
            {
                SystemSounds.Exclamation.Play();
                (new CustomMessageBox("エラー", "入力された名前のレイアウトは既に存在しています。\n別の名前を指定して下さい。", false, 300, 150)).ShowDialog();
                return;
            }

            // If the old folder is missing, nothing is moved and the list name stays as it is.
            if (Directory.Exists(oldName))
            {
                // The list name changes only after the move succeeds, so a failed move keeps the
                // old name in the list as on disk.
                try
                {
                    Directory.Move(oldName, newName);
                    selectedItem.LayoutName = this.TextBox_LayoutName.Text;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// User layouts are loaded by folder name, presets by their internal name found from the
        /// displayed name; the dialog then closes and saves its state even if nothing was selected.
        /// </summary>
        private void Button_Load_Click(object sender, RoutedEventArgs e)
        {
            ListDataProperty selectedItem = getSelectedItemData();
            if (selectedItem != null)
            {
                if (TabControl_LayoutType.SelectedIndex == 0)
                {
                    this.mainWindow.changeLayout(selectedItem.LayoutName);
                }
                else if (TabControl_LayoutType.SelectedIndex == 1)
                {
                    string presetName = PresetLayouts.PresetLayoutList.Find(s => s.displayName == selectedItem.LayoutName).name;
                    this.mainWindow.changeLayout(presetName);
                }
            }
            this.Button_Close_Click(sender, e);
        }

        /// <summary>
        /// Deletes the selected user layout from the list and removes its folder with all contents
        /// after the user confirms.
        /// </summary>
        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            ListDataProperty selectedItem = getSelectedItemData();
            if (selectedItem != null)
            {
                // ユーザーレイアウトでなければ無視する
                if (TabControl_LayoutType.SelectedIndex != 0)
                {
                    return;
                }

                SystemSounds.Exclamation.Play();
                var result = (new CustomMessageBox("確認", selectedItem.LayoutName + "\nを削除してよろしいですか？", true, 300, 150)).ShowDialog();
                if (result == false)
                {
                    return;
                }

                // The item leaves the list before the folder is deleted, so it stays removed from
                // the list even if the deletion throws, and the removal reaches AppSetting on
                // close.
                this.userLayoutDataCollection.Remove(selectedItem);

                string exeDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                string dirPath = exeDir + "\\UserLayout\\" + selectedItem.LayoutName;
                if (Directory.Exists(dirPath))
                {
                    try
                    {
                        Directory.Delete(dirPath, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Both collections are searched because the item belongs to only one; IndexOf gives -1 for
        /// the other, and index 0 can't move left, so only an index of 1 or more is moved, for
        /// example 2 to 1.
        /// </summary>
        private void Button_ToLeft_Click(object sender, RoutedEventArgs e)
        {
            ListDataProperty selectedItem = getSelectedItemData();
            if (selectedItem != null)
            {
                int index = 0;

                index = this.userLayoutDataCollection.IndexOf(selectedItem);
                if (index >= 1)
                {
                    this.userLayoutDataCollection.Move(index, index - 1);
                }

                index = this.presetLayoutDataCollection.IndexOf(selectedItem);
                if (index >= 1)
                {
                    this.presetLayoutDataCollection.Move(index, index - 1);
                }
            }
        }

        /// <summary>
        /// The index must lie within 0 to Count-2, so the last item stays put; with five items,
        /// index 3 moves to 4 and index 4 is left unchanged.
        /// </summary>
        private void Button_ToRight_Click(object sender, RoutedEventArgs e)
        {
            ListDataProperty selectedItem = getSelectedItemData();
            if (selectedItem != null)
            {
                int index = 0;

                index = this.userLayoutDataCollection.IndexOf(selectedItem);
                if (index >= 0 && index <= this.userLayoutDataCollection.Count - 2)
                {
                    this.userLayoutDataCollection.Move(index, index + 1);
                }

                index = this.presetLayoutDataCollection.IndexOf(selectedItem);
                if (index >= 0 && index <= this.presetLayoutDataCollection.Count - 2)
                {
                    this.presetLayoutDataCollection.Move(index, index + 1);
                }
            }
        }

        /// <summary>
        /// Saves window size and tab first, then writes the list data back to AppSetting, then
        /// hides the window so the instance can be reused.
        /// </summary>
        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            // 状態を保持し終了
            AppSetting.LayoutListWindowState state = new AppSetting.LayoutListWindowState();
            // The origin is fixed at 0,0; initialize reads only Width and Height from this rect.
            state.windowSize = new Rect(0, 0, this.Width, this.Height);
            state.selectedTabIndex = TabControl_LayoutType.SelectedIndex;
            this.appSetting.layoutListWindowState = state;

            this.applyListDataToAppSetting();
            this.Hide();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region データ列定義

        /// <summary>
        /// Item shown in both lists; raising PropertyChanged lets bound list items update when a
        /// layout is renamed or its check changes.
        /// </summary>
        public class ListDataProperty : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName fills in the name of the calling property setter.
            /// </summary>
            private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            private string layoutName;
            private bool isEnabled;
            private ImageSource ssImageSource;

            public string LayoutName
            {
                get
                {
                    return layoutName;
                }
                set
                {
                    // Notifications are raised only when the value actually changes.
                    if (value != layoutName)
                    {
                        layoutName = value;
                        NotifyPropertyChanged();
                    }
                }
            }

            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }
                set
                {
                    if (value != isEnabled)
                    {
                        isEnabled = value;
                        NotifyPropertyChanged();
                    }
                }
            }

            public ImageSource SsImageSource
            {
                get
                {
                    return ssImageSource;
                }
                set
                {
                    if (value != ssImageSource)
                    {
                        ssImageSource = value;
                        NotifyPropertyChanged();
                    }
                }
            }

            public ListDataProperty()
            { }

            /// <summary>
            /// Writes the backing fields directly, so no notifications fire while the item is being
            /// built.
            /// </summary>
            public ListDataProperty(string _layoutName, bool _isEnabled)
            {
                layoutName = _layoutName;
                isEnabled = _isEnabled;
            }
        }
        #endregion
    }
}
