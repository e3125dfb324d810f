using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Runtime.Serialization;
using ScreenGamePad.Util;
using System.Windows.Controls;

namespace ScreenGamePad.Buttons
{
	#region ButtonSettingクラス
	/// <summary>
	/// ボタン設定情報
	/// </summary>
	[DataContract(Name = "ButtonSetting")]
	public class ButtonSetting
	{
		/// <summary>
		/// シェイプ種
		/// </summary>
		public enum ButtonShapes
		{
			/// <summary>
			/// 円
			/// </summary>
			Circle,

			/// <summary>
			/// 四角形
			/// </summary>
			Rect,

			/// <summary>
			/// 多角形
			/// </summary>
			Polygon,

			/// <summary>
			/// 画像
			/// </summary>
			Image
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ButtonSetting()
		{
			
		}

		/// <summary>
		/// デシリアライズ開始時の処理
		/// </summary>
		/// <param name="sc"></param>
		[OnDeserializing]
		public void defaultDeserializing(StreamingContext sc)
		{
		}

		/// <summary>
		/// ボタンシェイプ
		/// </summary>
		[DataMember]
		public ButtonShapes Shape;

		/// <summary>
		/// ボタン属性
		/// </summary>
		[DataMember]
		public ButtonAttributes Attribute;

		/// <summary>
		/// タッチ時に上乗せ出力するモディファイア＋キー
		/// Key.Noneならなし
		/// </summary>
		[DataMember]
		public List<Key> ConvertKeys = new List<Key>() { Key.None, Key.None, Key.None, Key.None, Key.None };

		/// <summary>
		/// 標準の押下キーの自動キーとして連続出力する待機時間（ミリ秒）
		/// </summary>
		[DataMember]
		public int RepeatDelay = 300;

		/// <summary>
		/// 押下状態の自動キーとして連続出力する間隔（ミリ秒）
		/// </summary>
		[DataMember]
		public int RepeatInterval = 60;

		/// <summary>
		/// ボタン色
		/// </summary>
		[DataMember]
		public Color Color = Colors.White;

		/// <summary>
		/// タッチされているときのボタン色
		/// </summary>
		[DataMember]
		public Color PressedColor = Colors.LightSkyBlue;

		/// <summary>
		/// ボタンの周囲を囲む線の色
		/// </summary>
		[DataMember]
		public Color BorderColor = Colors.Black;

		/// <summary>
		/// ボタンの周囲を囲む線の太さ
		/// </summary>
		[DataMember]
		public double BorderThickness = 1.0;

		/// <summary>
		/// 横位置
		/// </summary>
		[DataMember]
		public HorizontalAlignment HorizontalAlignment;

		/// <summary>
		/// 縦位置
		/// </summary>
		[DataMember]
		public VerticalAlignment VerticalAlignment;

		/// <summary>
		/// 外周マージン
		/// </summary>
		[DataMember]
		public Thickness Margin = new Thickness(0);

		/// <summary>
		/// ボタンに付加した文字列
		/// </summary>
		[DataMember]
		public string Label = "";

		/// <summary>
		/// ボタンの文字のフォント
		/// 文字列は空でもよい
		/// </summary>
		[DataMember]
		public string LabelFont = "";

		/// <summary>
		/// ボタンの文字の大きさ
		/// </summary>
		[DataMember]
		public int LabelFontSize = 12;

		/// <summary>
		/// ボタンの文字の太さ
		/// </summary>
		[DataMember]
		public FontWeight LabelFontWeight = FontWeights.Normal;

		/// <summary>
		/// ボタンの文字の色
		/// </summary>
		[DataMember]
		public Color LabelColor = Colors.Black;

		/// <summary>
		/// ボタンの透明度
		/// </summary>
		[DataMember]
		public double Opacity = 0.7;

		/// <summary>
		/// ボタンの拡大率
		/// </summary>
		[DataMember]
		public double ZoomFactor = 1.0;

		/// <summary>
		/// ボタンの傾き
		/// </summary>
		[DataMember]
		public double Angle = 0;

		/// <summary>
		/// 幅
		/// </summary>
		[DataMember]
		public double Width = 80;

		/// <summary>
		/// 高さ
		/// </summary>
		[DataMember]
		public double Height = 80;

		/// <summary>
		/// 頂点リスト
		/// </summary>
		[DataMember]
		public List<Point> VertexList = new List<Point>() { new Point(45, 0), new Point(90, 75), new Point(0, 75) };		// 正三角形


		/// <summary>
		/// [角丸]半径
		/// </summary>
		[DataMember]
		public double CornerRadius = 0;

		/// <summary>
		/// 画像のディレクトリパス
		/// 絶対パスでも相対パスでも良い
		/// </summary>
		[DataMember]
		public string ImageDirPath = "";
		/// <summary>
		/// 相対パスの場合はここに相対パス記述
		/// ""の場合は通常のImageDirPathで絶対パスの可能性がある
		/// </summary>
		[DataMember]
		public string RelativeImageDirPath = "";

		/// <summary>
		/// 画像ファイル名
		/// </summary>
		[DataMember]
		public string ImageFileName = "";

		/// <summary>
		/// この設定から対応する具体ボタンクラスをnewする。
		/// </summary>
		public TouchButtonBase Parse()
		{
			// Builds the concrete button that matches Shape; values outside the enum fall back to
			// a circle.
			TouchButtonBase btn;

			switch (this.Shape)
			{
				case ButtonShapes.Circle:
					btn = new CircleButton();
					break;
				case ButtonShapes.Rect:
					btn = new RectButton();
					break;
				case ButtonShapes.Polygon:
					btn = new PolygonButton();
					break;
				case ButtonShapes.Image:
					btn = new ImageButton();
					break;
				default:
					btn = new CircleButton();
					break;
			}

			// The button keeps this instance rather than a copy, so later edits to this setting
			// reach the button on its next update.
			btn.Setting = this;

			btn.updateAll();

			return btn;
		}

		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns></returns>
		public ButtonSetting Clone()
		{
			// Deep copy: the key list and vertex list are rebuilt, so editing the clone never
			// changes the source lists.
			ButtonSetting obj = new ButtonSetting();

			//単純値
			obj.Shape = this.Shape;
			obj.Attribute = this.Attribute;
			// The new instance starts with five Key.None entries; clearing first keeps the count
			// equal to the source list instead of adding to it.
			obj.ConvertKeys.Clear();
			foreach (var key in this.ConvertKeys)
			{
				obj.ConvertKeys.Add(key);
			}
			obj.RepeatDelay = this.RepeatDelay;
			obj.RepeatInterval = this.RepeatInterval;
			obj.Color = this.Color;
			obj.PressedColor = this.PressedColor;
			obj.BorderColor = this.BorderColor;
			obj.BorderThickness = this.BorderThickness;
			obj.HorizontalAlignment = this.HorizontalAlignment;
			obj.VerticalAlignment = this.VerticalAlignment;
			obj.Margin = new Thickness(this.Margin.Left, this.Margin.Top, this.Margin.Right, this.Margin.Bottom);
			obj.Label = this.Label;
			obj.LabelFont = this.LabelFont;
			obj.LabelFontSize = this.LabelFontSize;
			obj.LabelFontWeight = this.LabelFontWeight;
			obj.LabelColor = this.LabelColor;
			obj.Opacity = this.Opacity;
			obj.ZoomFactor = this.ZoomFactor;
			obj.Angle = this.Angle;
			obj.Width = this.Width;
			obj.Height = this.Height;

			// Cleared for the same reason: the default triangle vertices would otherwise stay in
			// front of the copied ones.
			obj.VertexList.Clear();
			foreach (var p in this.VertexList)
			{
				obj.VertexList.Add(new Point(p.X, p.Y));
			}

			obj.CornerRadius = this.CornerRadius;

			obj.ImageDirPath = this.ImageDirPath;
			obj.RelativeImageDirPath = this.RelativeImageDirPath;
			obj.ImageFileName = this.ImageFileName;

			return obj;
		}
	}
	#endregion
}
