using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using ScreenGamePad.ThirdParty.KeyMapping;

namespace ScreenGamePad.Buttons
{
	#region TouchButtonBaseクラス
	/// <summary>
	/// 全ボタンの基底クラス。見た目はすべて Setting から作る。
	/// MainGrid の index 0 にシェイプ（派生クラスが差し替える）、index 1 にラベルを置く。
	/// イベント処理：
	///		タッチ・クリックでの色変更とキー送信（押しっぱなしで主キーを連続出力）
	///		機能ボタンを放したときの MainWindow への通知
	/// </summary>
	public abstract class TouchButtonBase : FrameworkElement
	{
		/// <summary>
		/// シェイプとラベルを載せるグリッド
		/// </summary>
		public Grid MainGrid;

		/// <summary>
		/// MainGrid の index 0 のシェイプ（画像ボタンでは null）
		/// </summary>
		public Shape Shape;

		/// <summary>
		/// ボタン設定（コピーではなく本体）
		/// </summary>
		public ButtonSetting Setting;

		/// <summary>
		/// 編集モードが振るボタンID
		/// </summary>
		public int id;

		private TextBlock label;
		private Key mainKey = Key.None;
		private List<Key> additionalKeys = new List<Key>();
		private DispatcherTimer repeatTimer;
		private bool isPressed = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TouchButtonBase()
		{
			this.MainGrid = new Grid();
			// 派生クラスがシェイプに差し替えるまでの仮の要素
			this.MainGrid.Children.Add(new Rectangle());

			this.label = new TextBlock();
			this.label.HorizontalAlignment = HorizontalAlignment.Center;
			this.label.VerticalAlignment = VerticalAlignment.Center;
			this.MainGrid.Children.Add(this.label);

			// MainGrid is a visual child only, not a logical one, so a click on the shape or the
			// label reaches the window's handlers with this button as e.Source.
			this.AddVisualChild(this.MainGrid);

			// A touch also raises promoted mouse events; those carry a StylusDevice and are
			// skipped, so each touch is handled once.
			this.TouchDown += (sender, e) => this.press();
			this.TouchUp += (sender, e) => this.release(true);
			this.TouchLeave += (sender, e) => this.release(false);
			this.MouseLeftButtonDown += (sender, e) => { if (e.StylusDevice == null) this.press(); };
			this.MouseLeftButtonUp += (sender, e) => { if (e.StylusDevice == null) this.release(true); };
			this.MouseLeave += (sender, e) => { if (e.StylusDevice == null) this.release(false); };
		}

		#region パブリックメソッド

		/// <summary>
		/// 設定をすべて反映する。
		/// 画像ボタンの updateVisual は読み込んだ画像を使うので、updateImage が先。
		/// </summary>
		public void updateAll()
		{
			this.updateImage();
			this.updateVisual();
			this.updateTransform();
			this.updateInputs();
			this.updateTimer();
		}

		/// <summary>
		/// 画像の読み込み（画像ボタンだけが使う）
		/// </summary>
		public virtual void updateImage()
		{
		}

		/// <summary>
		/// 大きさ、位置、色、ラベルを設定から反映する。ボタンは標準色になる。
		/// </summary>
		public virtual void updateVisual()
		{
			this.Width = this.Setting.Width;
			this.Height = this.Setting.Height;
			this.Margin = this.Setting.Margin;
			this.HorizontalAlignment = this.Setting.HorizontalAlignment;
			this.VerticalAlignment = this.Setting.VerticalAlignment;
			this.Opacity = this.Setting.Opacity;

			if (this.Shape != null)
			{
				this.Shape.Stroke = new SolidColorBrush(this.Setting.BorderColor);
				this.Shape.StrokeThickness = this.Setting.BorderThickness;
			}
			this.changeToDefaultColor();

			this.label.Text = this.Setting.Label;
			// フォント名が空なら既定のフォント
			if (this.Setting.LabelFont == "")
				this.label.ClearValue(TextBlock.FontFamilyProperty);
			else
				this.label.FontFamily = new FontFamily(this.Setting.LabelFont);
			this.label.FontSize = this.Setting.LabelFontSize;
			this.label.FontWeight = this.Setting.LabelFontWeight;
			this.label.Foreground = new SolidColorBrush(this.Setting.LabelColor);
		}

		/// <summary>
		/// 編集ダイアログ用：true なら反映後も押下色（選択中の表示）のままにする
		/// </summary>
		public void updateVisual(bool keepPressedColor)
		{
			this.updateVisual();
			if (keepPressedColor)
				this.changeToPressedColor();
		}

		/// <summary>
		/// 拡大率と傾きを反映する
		/// </summary>
		public void updateTransform()
		{
			TransformGroup transform = new TransformGroup();
			transform.Children.Add(new ScaleTransform(this.Setting.ZoomFactor, this.Setting.ZoomFactor));
			transform.Children.Add(new RotateTransform(this.Setting.Angle));
			this.setTransform(transform);
		}

		/// <summary>
		/// Puts the transform on the shape around its centre as a render transform, so the
		/// button's layout box, which edit mode snaps and selects with, stays as it is.
		/// </summary>
		public virtual void setTransform(Transform transform)
		{
			this.Shape.RenderTransformOrigin = new Point(0.5, 0.5);
			this.Shape.RenderTransform = transform;
		}

		/// <summary>
		/// タッチされているときの色にする
		/// </summary>
		public virtual void changeToPressedColor()
		{
			this.Shape.Fill = new SolidColorBrush(this.Setting.PressedColor);
		}

		/// <summary>
		/// 標準の色に戻す
		/// </summary>
		public virtual void changeToDefaultColor()
		{
			this.Shape.Fill = new SolidColorBrush(this.Setting.Color);
		}

		/// <summary>
		/// グリッドに追加する。飾り板は他のボタンの背面になるよう先頭に入れる。
		/// </summary>
		public virtual void addToGrid(Grid grid)
		{
			if (this.Setting.Attribute == ButtonAttributes.Plate)
				grid.Children.Insert(0, this);
			else
				grid.Children.Add(this);
		}

		/// <summary>
		/// グリッドの指定の位置に追加する（重なり順を保つため）
		/// </summary>
		public void addToGrid(Grid grid, int index)
		{
			grid.Children.Insert(index, this);
		}

		/// <summary>
		/// Distances from the laid-out box of the button to the four edges of the grid, in the
		/// grid's own units, whatever the alignment.
		/// </summary>
		public Thickness getTrueMargin(Grid grid)
		{
			Point topLeft = this.TranslatePoint(new Point(0, 0), grid);
			return new Thickness(topLeft.X, topLeft.Y,
				grid.ActualWidth - topLeft.X - this.ActualWidth,
				grid.ActualHeight - topLeft.Y - this.ActualHeight);
		}

		/// <summary>
		/// 位置をずらす（左と上が増えた分、右と下が減る）
		/// </summary>
		public void move(double x, double y)
		{
			Thickness m = this.Setting.Margin;
			this.Setting.Margin = new Thickness(m.Left + x, m.Top + y, m.Right - x, m.Bottom - y);
			this.Margin = this.Setting.Margin;
		}

		/// <summary>
		/// 送るキーを設定から取り出す。slot 0 が主キー、1～4 が上乗せするキー（Key.None はなし）。
		/// </summary>
		public void updateInputs()
		{
			this.mainKey = this.Setting.ConvertKeys[0];
			this.additionalKeys = this.Setting.ConvertKeys.GetRange(1, this.Setting.ConvertKeys.Count - 1);
		}

		/// <summary>
		/// 連続出力のタイマーを用意する。最初は RepeatDelay 待ち、以後は RepeatInterval ごと。
		/// </summary>
		public void updateTimer()
		{
			if (this.repeatTimer == null)
			{
				this.repeatTimer = new DispatcherTimer();
				this.repeatTimer.Tick += (sender, e) =>
				{
					KeySender.keyDown(this.mainKey);
					this.repeatTimer.Interval = TimeSpan.FromMilliseconds(this.Setting.RepeatInterval);
				};
			}
			this.repeatTimer.Stop();
			this.repeatTimer.Interval = TimeSpan.FromMilliseconds(this.Setting.RepeatDelay);
		}

		#endregion

		#region 押下処理

		/// <summary>
		/// 押したとき。編集モード中と飾り板は何もしない（クリックは EditModeManager が扱う）。
		/// </summary>
		private void press()
		{
			MainWindow mainWindow = Window.GetWindow(this) as MainWindow;
			if (this.isPressed || this.Setting.Attribute == ButtonAttributes.Plate ||
				mainWindow == null || mainWindow.editModeManager.isActive)
				return;

			this.isPressed = true;
			this.changeToPressedColor();
			if (this.Setting.Attribute != ButtonAttributes.Normal)
				return;

			// 上乗せするキーを先に押してから主キー
			foreach (Key key in this.additionalKeys)
				KeySender.keyDown(key);
			KeySender.keyDown(this.mainKey);
			this.updateTimer();
			this.repeatTimer.Start();
		}

		/// <summary>
		/// 放したとき（指やマウスが外れたときも）。機能ボタンは実際に放したときだけ働く。
		/// </summary>
		private void release(bool isButtonUp)
		{
			if (!this.isPressed)
				return;

			this.isPressed = false;
			this.changeToDefaultColor();
			if (this.Setting.Attribute == ButtonAttributes.Normal)
			{
				this.repeatTimer.Stop();
				KeySender.keyUp(this.mainKey);
				for (int i = this.additionalKeys.Count - 1; i >= 0; i--)
					KeySender.keyUp(this.additionalKeys[i]);
			}
			else if (isButtonUp)
			{
				((MainWindow)Window.GetWindow(this)).executeButtonFunction(this.Setting.Attribute);
			}
		}

		#endregion

		#region 子要素のレイアウト

		protected override int VisualChildrenCount
		{
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return this.MainGrid;
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			this.MainGrid.Measure(availableSize);
			return this.MainGrid.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			this.MainGrid.Arrange(new Rect(finalSize));
			return finalSize;
		}

		#endregion
	}
	#endregion
}
