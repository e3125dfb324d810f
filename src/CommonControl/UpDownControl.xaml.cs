/*
 * Integer spin box whose value lives only as text in TextBox_Value. The up and down buttons step
 * the parsed value by Step and clamp it to MinValue..MaxValue. A text edit that parses is clamped
 * the same way before ValueChanged fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScreenGamePad.Util;

namespace ScreenGamePad.CommonControl
{
	/// <summary>
	/// UpDownControl.xaml の相互作用ロジック
	/// </summary>
	public partial class UpDownControl : UserControl
	{
		public UpDownControl()
		{
			this.InitializeComponent();
			this.Value = 0;
			this.MinValue = 0;
			this.MaxValue = 9999;
			this.Step = 1;
		}

		public int Value
		{
			get
			{
				int num;
				if (int.TryParse(this.TextBox_Value.Text, out num))
				{
					return num;
				}
				else
				{
					// Empty or non-numeric text, or a number outside the int range, reads as
					// MinValue.
					return this.MinValue;
				}
			}
			set
			{
				this.TextBox_Value.Text = value.ToString();
			}
		}

		public int MinValue { get; set;  }

		public int MaxValue { get; set; }

		public int Step { get; set; }

		private void checkValueRange()
		{
		}

		public event EventHandler ValueChanged;

		#region イベントハンドラ
		private void RepeatButton_Up_Click(object sender, RoutedEventArgs e)
		{
			int num;
			if (int.TryParse(this.TextBox_Value.Text, out num))
			{
				// With MaxValue 9999 and Step 1, 9999 becomes 10000 and is clamped back to 9999;
				// text that does not parse jumps to MinValue instead of stepping.
				num += this.Step;
				if (num > this.MaxValue)
				{
					num = this.MaxValue;
				}
			}
			else
			{
				num = this.MinValue;
			}
			this.TextBox_Value.Text = num.ToString();
		}

		private void RepeatButton_Down_Click(object sender, RoutedEventArgs e)
		{
			int num;
			if (int.TryParse(this.TextBox_Value.Text, out num))
			{
				num -= this.Step;
				if (num < this.MinValue)
				{
					num = this.MinValue;
				}
			}
			else
			{
				num = this.MinValue;
			}
			this.TextBox_Value.Text = num.ToString();
		}


		private void TextBox_Value_TextChanged(object sender, TextChangedEventArgs e)
		{
			int num;
			if (int.TryParse(this.TextBox_Value.Text, out num))
			{
				// Writing a clamped value replaces the text, which can raise this handler again
				// before this call ends; text that does not parse raises no ValueChanged.
				this.Value = num;
				if (this.Value < this.MinValue)
				{
					this.Value = this.MinValue;
				}
				if (this.Value > this.MaxValue)
				{
					this.Value = this.MaxValue;
				}
				//ValueChangedがnullでなかったら
				if (null != this.ValueChanged)
				{
					this.ValueChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion

		private void TextBox_Value_PreviewTouchDown(object sender, TouchEventArgs e)
		{
			//UpDownControlへのタッチで即坐にタッチキーボードを表示する
			OutsideProgram.OpenTouchKeyboardOnTextBox();
		}
	}
}
