/*
 * Polygon touch button: the constructor puts a Polygon first in MainGrid as Shape, and each visual
 * update refills its points from Setting.VertexList.
 */
using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;

namespace ScreenGamePad.Buttons
{
	#region PolygonButtonクラス
	/// <summary>
	/// ボタンの見た目と動きを司る不変クラス。
	/// オブジェクトは現在の表示状態の持つだけ。
	/// イベント処理：
	///		自身がタッチされているときの色変更
	///		システムでの見た目の拡大縮小・傾き
	/// </summary>
	public class PolygonButton : TouchButtonBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PolygonButton()
		{
			this.MainGrid.Children.RemoveAt(0);

			Polygon polygon = new Polygon();
			this.Shape = polygon;

			this.MainGrid.Children.Insert(0, this.Shape);
		}

		/// <summary>
		/// 外部がボタンの見た目の属性が変わったので画面表現に反映するように求め、
		/// それに応じてメソッドを呼ぶ。
		/// 親メソッドの呼び出しを含む。
		/// </summary>
		public override void updateVisual()
		{
			base.updateVisual();

			// These are set after the base update so any explicit size is cleared; with NaN the
			// control sizes itself to the polygon's points, whose coordinates are used as stored.
			this.Width = Double.NaN ;
			this.Height = Double.NaN;

			//多角形固有な部分
			Polygon poly = this.Shape as Polygon;
			poly.Points.Clear();

			foreach (var p in this.Setting.VertexList)
			{
				poly.Points.Add(p);
			}
		}
	}
	#endregion
}
