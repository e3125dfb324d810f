/*
 * Shows a button as a bitmap instead of a vector shape. loadBitmapFromFile builds a normal image
 * source from the configured file, or from a generated 80×80 "No Image" bitmap, plus a pressed
 * source derived from it with Setting.PressedColor; the press and release overrides only swap
 * image.Source between the two. updateVisual reads the loaded bitmap's size, so updateImage must
 * have run before it.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.IO;
using ScreenGamePad.Util;
using System.Reflection;

namespace ScreenGamePad.Buttons
{
	#region ImageButtonクラス
	/// <summary>
	/// ボタンの見た目と動きを司る不変クラス。
	/// オブジェクトは現在の表示状態の持つだけ。
	/// イベント処理：
	///		自身がタッチされているときの色変更
	///		システムでの見た目の拡大縮小・傾き
	/// </summary>
	public class ImageButton : TouchButtonBase
	{
		//Imageオブジェクト
		private System.Windows.Controls.Image image;

		//ボタン画像のデータ（デフォルト）
		private ImageSource btnImageSource;

		//ボタン画像のデータ（タッチ時）
		private ImageSource pressedBtnImageSource;

		public double bmpWidth
		{
			get { return this.btnImageSource.Width; }
		}

		public double bmpHeight
		{
			get { return this.btnImageSource.Height; }
		}

		/// <summary>
		/// Height over width of the normal image, for example 0.5 for a 200×100 source; it needs
		/// btnImageSource to be loaded.
		/// </summary>
		public double aspectRatio
		{
			get { return this.bmpHeight / this.bmpWidth; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ImageButton()
		{
			// Swaps the element at index 0 of MainGrid for the Image, keeping it first in child
			// order so later children still draw on top of it.
			this.MainGrid.Children.RemoveAt(0);

			image = new System.Windows.Controls.Image();
			this.MainGrid.Children.Insert(0, image);
		}

		#region パブリックメソッド

		/// <summary>
		/// 外部がグリッドとこのオブジェクトを接続するのに使う。
		/// このオブジェクトと密な関係。
		/// </summary>
		public override void addToGrid(Grid grid)
		{
			base.addToGrid(grid);
		}

		/// <summary>
		/// 各ボタンでタッチされたときの状態に画像を変えるメソッド
		/// </summary>
		public override void changeToPressedColor()
		{
			this.image.Source = this.pressedBtnImageSource;
		}

		/// <summary>
		/// 各ボタンで標準状態に画像を戻すメソッド
		/// </summary>
		public override void changeToDefaultColor()
		{
			this.image.Source = this.btnImageSource;
		}


		/// <summary>
		/// プロパティ系
		/// </summary>
		public override void updateImage()
		{
			this.loadBitmapFromFile();
		}

		/// <summary>
		/// WPFコントロール系
		/// </summary>
		public override void updateVisual()
		{
			// The cast truncates only Width before the multiply: Width 80.9 with a 100×150 image
			// gives 80 × 1.5 = 120. Setting.Height is overwritten here, so on each visual update
			// it follows the width and the image's shape.
			this.Setting.Height = (int)this.Setting.Width * this.aspectRatio;

			base.updateVisual();
		}

		public override void setTransform(Transform transform)
		{
			// Scaling and rotation pivot on the image's centre, because the origin is given as a
			// fraction of its size.
			this.image.RenderTransformOrigin = new Point(0.5, 0.5);
			this.image.RenderTransform = transform;
		}

		/// <summary>
		/// デフォルトボタン用画像（80×80ビットマップ）生成
		/// </summary>
		/// <returns>デフォルトボタンビットマップ</returns>
		private System.Drawing.Bitmap createDefaultBtnBitmap()
		{
			//画像のwidth、heightを80に固定
			System.Drawing.Bitmap btnBitmap = new System.Drawing.Bitmap(80, 80);
			//描画先とするImageオブジェクトを作る
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(btnBitmap);
			//画像を白にする
			g.FillRectangle(System.Drawing.Brushes.White, g.VisibleClipBounds);

			//文字列を描く
			System.Drawing.Font font = new System.Drawing.Font("MS UI Gothic", 10);
			g.DrawString("No Image", font, System.Drawing.Brushes.Black, 14, 33);
			//リソースを解放する
			g.Dispose();
			font.Dispose();

			return btnBitmap;
		}

		/// <summary>
		/// 画像ファイルからボタン画像を読み込む
		/// 常にtrueを返す
		/// </summary>
		public bool loadBitmapFromFile()
		{
			string filePath;

			// An empty relative path means ImageDirPath is used as given; otherwise the path is
			// built from the folder of the executing assembly, not the working directory.
			if (this.Setting.RelativeImageDirPath == "")
			{
				//相対パス設定がなければ通常の絶対パス
				filePath = this.Setting.ImageDirPath + @"\" + this.Setting.ImageFileName;
			}
			else
			{
				//相対パスが設定してあれば実行ファイルのディレクトリからの相対パス
				string currentDirPath = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).FullName;
				filePath = currentDirPath + @"\" + this.Setting.RelativeImageDirPath + @"\" + this.Setting.ImageFileName;
			}

			System.Drawing.Bitmap btnBitmap;

			//入力チェック：ファイルが存在したら
			if (filePath != "" && File.Exists(filePath))
			{
				//ビットマップファイルを読み込む
				try
				{
					// A file that exists but cannot be read as a bitmap gets the same placeholder
					// as a missing file.
					btnBitmap = new System.Drawing.Bitmap(filePath);
				}
				catch
				{
					btnBitmap = createDefaultBtnBitmap();
				}
			}
			else
			{
				//まだ画像ファイルを指定していない場合はデフォルトのボタンの物を使う
				btnBitmap = createDefaultBtnBitmap();
			}

			//タッチ状態のボタン用画像作成
			System.Drawing.Bitmap pressedBtnBitmap =
				(System.Drawing.Bitmap)ImageUtil.CreatePressedColorImage(btnBitmap, this.Setting.PressedColor);

			//通常ボタンのビットマップデータ作成
			this.btnImageSource = ImageUtil.ToImageSource(btnBitmap);

			//タッチ状態のボタンのビットマップデータ作成
			this.pressedBtnImageSource = ImageUtil.ToImageSource(pressedBtnBitmap);
			// The image sources hold their own copies, so the GDI bitmaps and the file are released.
			btnBitmap.Dispose();
			pressedBtnBitmap.Dispose();

			this.image.Source = this.btnImageSource;

			return true;
		}
		#endregion
	}
	#endregion
}
