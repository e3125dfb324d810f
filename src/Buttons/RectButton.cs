using System.Windows.Shapes;

namespace ScreenGamePad.Buttons
{
	#region RectButtonクラス
	/// <summary>
	/// 四角形（角丸可）のボタン
	/// </summary>
	public class RectButton : TouchButtonBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RectButton()
		{
			// Replaces the placeholder at index 0 with the rectangle, as the other shapes do.
			this.MainGrid.Children.RemoveAt(0);

			Rectangle rect = new Rectangle();
			this.Shape = rect;

			this.MainGrid.Children.Insert(0, this.Shape);
		}

		/// <summary>
		/// 親メソッドの呼び出しに加え、角丸の半径を反映する。
		/// </summary>
		public override void updateVisual()
		{
			base.updateVisual();

			Rectangle rect = this.Shape as Rectangle;
			rect.RadiusX = this.Setting.CornerRadius;
			rect.RadiusY = this.Setting.CornerRadius;
		}
	}
	#endregion
}
