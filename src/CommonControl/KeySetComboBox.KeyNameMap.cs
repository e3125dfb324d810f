/*
 * Supplies the fixed table that links the names shown in KeySetComboBox to WPF Key values. The
 * combo box lists names in the order this dictionary enumerates them and turns a Key back into a
 * list position by counting through the same enumeration, so adding, removing or reordering
 * entries changes which index each key gets.
 */
using System;
using System.Collections.Generic;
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
		#region key値辞書
		/// <summary>
		/// The dictionary keys are the display strings and must be unique; the "None" entry stands
		/// for no key, and SelectedKeyStr turns it into an empty string. Generic names pick the
		/// left-hand key: "Shift", "Ctrl", "Alt" and "Win" map to LeftShift, LeftCtrl, LeftAlt and
		/// LWin, while right Shift and Ctrl have their own entries. "1" to "0" are the main-row
		/// digits, and "+", "-", "*", "/" and "." are numeric keypad keys. In the Key enum, Prior,
		/// Next and HanjaMode share values with PageUp, PageDown and KanjiMode.
		/// </summary>
		public static Dictionary<string, Key> keyNameMap = new Dictionary<string, Key>()
		{
			{"None",        Key.None},

			{"Up",          Key.Up},
			{"Right",       Key.Right},
			{"Down",        Key.Down},
			{"Left",        Key.Left},

			{"Space",       Key.Space},
			{"Enter",       Key.Enter},
			{"Escape",      Key.Escape},
			{"Tab",         Key.Tab},
			{"Shift",       Key.LeftShift},
			{"Ctrl",        Key.LeftCtrl},
			{"Alt",         Key.LeftAlt},

			{"A",           Key.A},
			{"B",           Key.B},
			{"C",           Key.C},
			{"D",           Key.D},
			{"E",           Key.E},
			{"F",           Key.F},
			{"G",           Key.G},
			{"H",           Key.H},
			{"I",           Key.I},
			{"J",           Key.J},
			{"K",           Key.K},
			{"L",           Key.L},
			{"M",           Key.M},
			{"N",           Key.N},
			{"O",           Key.O},
			{"P",           Key.P},
			{"Q",           Key.Q},
			{"R",           Key.R},
			{"S",           Key.S},
			{"T",           Key.T},
			{"U",           Key.U},
			{"V",           Key.V},
			{"W",           Key.W},
			{"X",           Key.X},
			{"Y",           Key.Y},
			{"Z",           Key.Z},
			
			{"1",           Key.D1},
			{"2",           Key.D2},
			{"3",           Key.D3},
			{"4",           Key.D4},
			{"5",           Key.D5},
			{"6",           Key.D6},
			{"7",           Key.D7},
			{"8",           Key.D8},
			{"9",           Key.D9},
			{"0",           Key.D0},

			{"Insert",      Key.Insert},
			{"Home",        Key.Home},
			{"PageUp",      Key.Prior},
			{"PageDown",    Key.Next},
			{"Delete",      Key.Delete},
			{"End",         Key.End},
			{"BackSpace",   Key.Back},
			{"Win",         Key.LWin},
			{"CapsLock",    Key.Capital},
			{"RightShift",  Key.RightShift},
			{"RightCtrl",   Key.RightCtrl},
			{"PrintSc",     Key.Snapshot},
			{"ScrollLock",  Key.Scroll},
			{"Pause",       Key.Pause},
			                                
			{"F1",          Key.F1},
			{"F2",          Key.F2},
			{"F3",          Key.F3},
			{"F4",          Key.F4},
			{"F5",          Key.F5},
			{"F6",          Key.F6},
			{"F7",          Key.F7},
			{"F8",          Key.F8},
			{"F9",          Key.F9},
			{"F10",         Key.F10},
			{"F11",         Key.F11},
			{"F12",         Key.F12},
			{"NumLock",     Key.NumLock},
			{"NumPad1",     Key.NumPad1},
			{"NumPad2",     Key.NumPad2},
			{"NumPad3",     Key.NumPad3},
			{"NumPad4",     Key.NumPad4},
			{"NumPad5",     Key.NumPad5},
			{"NumPad6",     Key.NumPad6},
			{"NumPad7",     Key.NumPad7},
			{"NumPad8",     Key.NumPad8},
			{"NumPad9",     Key.NumPad9},
			{"NumPad0",     Key.NumPad0},
			{"+",           Key.Add},
			{"-",           Key.Subtract},
			{"*",           Key.Multiply},
			{"/",           Key.Divide},
			{".",           Key.Decimal},
			{"ImeChange",   Key.ImeModeChange},
			{"ImeConvert",  Key.ImeConvert},
			{"ImeNonConv",  Key.ImeNonConvert},
			{"KanaMode",    Key.KanaMode},
			{"KanjiMode",   Key.HanjaMode},
		};
		#endregion
	}
}
