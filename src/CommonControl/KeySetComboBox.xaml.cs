/*
 * Fills the inner combo box Core with one TextBlock per key name and converts between the selected
 * item and a Key. It re-raises selection changes as its own event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScreenGamePad.Buttons;
using ScreenGamePad.Util;

namespace ScreenGamePad.CommonControl
{
	/// <summary>
	/// KeySetComboBox.xaml の相互作用ロジック
	/// </summary>
	public partial class KeySetComboBox : UserControl
	{
		public KeySetComboBox()
		{
			this.InitializeComponent();

			foreach (var item in keyNameMap)
			{
				var textblock = new TextBlock();
				textblock.Text = item.Key;
				this.Core.Items.Add( textblock );
			}
		}

		public Key SelectedKey
		{
			get
			{
				// No selection, or a name that is not in the map, reads as Key.None.
				var textblock = this.Core.SelectedItem as TextBlock;
				Key key;
				if (textblock != null && keyNameMap.TryGetValue(textblock.Text, out key))
				{
					return key;
				}
				return Key.None;
			}
			set
			{
				// Counts entries until the value matches. For a value that is not in the map, i
				// ends at the map's count, which is past the last item the constructor added, so
				// the selection stays as it was.
				int i = 0;
				foreach (var keyValue in keyNameMap)
				{
					if (keyValue.Value.Equals(value))
					{
						break;
					}
					++i;
				}
				if (i < this.Core.Items.Count)
				{
					this.Core.SelectedIndex = i;
				}
			}
		}

		public string SelectedKeyStr
		{
			get
			{
				var textblock = this.Core.SelectedItem as TextBlock;
				if (textblock != null)
				{
					if (textblock.Text == "None")
					{
						return "";
					}
					else
					{
						return textblock.Text;
					}
				}
				return "";
			}
		}

		public event EventHandler SelectionChanged;

		#region イベントハンドラ
		private void Core_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.SelectionChanged != null)
			{
				this.SelectionChanged(this, null);
			}
		}
		#endregion
	}
}
