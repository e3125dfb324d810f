/*
 * Circular touch button: the constructor replaces the element at index 0 of MainGrid with an
 * Ellipse and stores it as Shape, and everything else comes from TouchButtonBase.
 */
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;

namespace ScreenGamePad.Buttons
{
	#region CircleButtonクラス
	/// <summary>
	/// ボタンの見た目と動きを司る不変クラス。
	/// オブジェクトは現在の表示状態の持つだけ。
	/// イベント処理：
	///		自身がタッチされているときの色変更
	///		システムでの見た目の拡大縮小・傾き
	/// </summary>
	public class CircleButton : TouchButtonBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CircleButton()
		{
			this.MainGrid.Children.RemoveAt(0);

			Ellipse ellipse = new Ellipse();
			this.Shape = ellipse;

			this.MainGrid.Children.Insert(0, this.Shape);
		}
	}
	#endregion
}
