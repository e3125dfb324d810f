namespace ScreenGamePad.Buttons
{
	#region ButtonAttributes列挙体
	/// <summary>
	/// ボタン属性
	/// Normal と Plate は編集ダイアログの属性コンボボックスの並び順と同じ値
	/// </summary>
	public enum ButtonAttributes
	{
		/// <summary>
		/// キーを送る通常のボタン
		/// </summary>
		Normal = 0,

		/// <summary>
		/// 他のボタンの背面に置く飾り板（何もしない）
		/// </summary>
		Plate = 1,

		/// <summary>
		/// メニューを開く
		/// </summary>
		OpenMenu,

		/// <summary>
		/// ウィンドウを最小化する
		/// </summary>
		Minimize,

		/// <summary>
		/// レイアウト全体を拡大する
		/// </summary>
		ScaleUp,

		/// <summary>
		/// レイアウト全体を縮小する
		/// </summary>
		ScaleDown,

		/// <summary>
		/// 次のレイアウトを開く
		/// </summary>
		OpenNextLayout,

		/// <summary>
		/// 前のレイアウトを開く
		/// </summary>
		OpenPrevLayout
	}
	#endregion
}
