/*
 * Wraps a combo box named Core in a user control and re-raises its SelectionChanged as the
 * control's own event, with the user control as sender and null arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ScreenGamePad.Buttons;

namespace ScreenGamePad.CommonControl
{
	/// <summary>
	/// LargeComboBox.xaml の相互作用ロジック
	/// </summary>
	public partial class LargeComboBox : UserControl
	{
		public LargeComboBox()
		{
			this.InitializeComponent();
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
