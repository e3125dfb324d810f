/*
 * Shows alignment guides while selected buttons are moved, by comparing their combined margin with
 * the margins of the other buttons. setSnapGuideInfo must run first for each move session. It
 * snapshots the selection's margin, collects the other buttons and sizes the four guide lines.
 * applySnapGuideLine then compares moveBtnsMargin with every collected margin and shows a line on
 * each side that falls within the tolerance.
 */
using System.Collections.Generic;
using System.Windows;

using ScreenGamePad.Buttons;

namespace ScreenGamePad.EditMode
{
    public class SnapGuide
    {
        private EditModeManager emManager;
        /// <summary>
        /// Compared by applySnapGuideLine; this class sets it only in setSnapGuideInfo, so the
        /// snapping follows a move only if other code updates this field.
        /// </summary>
        public Thickness moveBtnsMargin;
        /// <summary>
        /// The selection's starting margin, including the rounding correction.
        /// </summary>
        public Thickness moveBtnsMarginPrev;
        /// <summary>
        /// True margins of the buttons that can be snapped to: buttons that are not selected, with
        /// zoom 1 and no rotation.
        /// </summary>
        public List<Thickness> otherBtnsMargin;

        public SnapGuide(EditModeManager editModeManager)
        {
            emManager = editModeManager;
            otherBtnsMargin = new List<Thickness>();
        }

        /// <summary>
        /// スナップガイドの情報をセットする。
        /// セットするスナップガイド情報は下記。
        /// ・動かすボタンの余白
        /// ・それ以外のボタンの余白
        /// ・表示するガイドラインの長さ
        /// </summary>
        public void setSnapGuideInfo()
        {
            moveBtnsMarginPrev = emManager.getSelectedButtonsMargin();

            double def = 0.001;     // 丸め誤差を吸収するための補正値
            moveBtnsMarginPrev = new Thickness(
                moveBtnsMarginPrev.Left + def, moveBtnsMarginPrev.Top + def, moveBtnsMarginPrev.Right + def, moveBtnsMarginPrev.Bottom + def);
            moveBtnsMargin = new Thickness(moveBtnsMarginPrev.Left, moveBtnsMarginPrev.Top, moveBtnsMarginPrev.Right, moveBtnsMarginPrev.Bottom);
            otherBtnsMargin.Clear();

            // 移動対象以外のボタンをリストに追加
            foreach (var e in emManager.mainWindow.MainGrid.Children)
            {
                var button = e as TouchButtonBase;
                // ボタン以外は無視
                if (button == null) continue;
                // 移動対象のボタンは無視
                if (emManager.selectedButtons.Contains(button)) continue;
                // 拡大率が1:1以外は無視
                if (button.Setting.ZoomFactor != 1) continue;
                // 回転しているものは無視
                if (button.Setting.Angle != 0) continue;

                // getTrueMargin is used so that buttons with any alignment compare in the same
                // left, top, right and bottom terms.
                Thickness margin = button.getTrueMargin(emManager.mainWindow.MainGrid);
                otherBtnsMargin.Add(margin);
            }

            // 画面の幅＆高さを取得
            var mw = emManager.mainWindow;
            // The lengths are divided by the grid's layout scale so the lines span the whole
            // window in grid coordinates. Example: a height of 600 at scale 2 gives 300. The
            // horizontal scale M11 is used for both axes.
            mw.SnapGuideLineVL.Y2 = mw.Height / mw.MainGrid.LayoutTransform.Value.M11;
            mw.SnapGuideLineVR.Y2 = mw.Height / mw.MainGrid.LayoutTransform.Value.M11;
            mw.SnapGuideLineHT.X2 = mw.Width / mw.MainGrid.LayoutTransform.Value.M11;
            mw.SnapGuideLineHB.X2 = mw.Width / mw.MainGrid.LayoutTransform.Value.M11;
        }

        /// <summary>
        /// スナップガイドを更新して、適用されたかどうかを返す。
        /// </summary>
        /// <param name="deferment">適用余白</param>
        /// <param name="useAutoCorrect">自動補正を使用するかどうか（現在は未使用）</param>
        /// <returns>スナップガイドラインが適用されたかどうか</returns>
        public ApplySnapGuideLineResult applySnapGuideLine(double deferment, bool useAutoCorrect)
        {
            // All four lines are hidden first and then shown again only for sides that match in
            // this call.
            ApplySnapGuideLineResult result = new ApplySnapGuideLineResult();
            result.bSnapedByHorizontalLine = false;
            result.bSnapedByVerticalLine = false;
            var mainGrid = emManager.mainWindow.MainGrid;
            emManager.mainWindow.SnapGuideLineVL.Visibility = Visibility.Hidden;
            emManager.mainWindow.SnapGuideLineVR.Visibility = Visibility.Hidden;
            emManager.mainWindow.SnapGuideLineHT.Visibility = Visibility.Hidden;
            emManager.mainWindow.SnapGuideLineHB.Visibility = Visibility.Hidden;

            double diff;
            foreach (var otherMargin in otherBtnsMargin)
            {
                // 左余白の位置合わせ
                diff = otherMargin.Left - moveBtnsMargin.Left;
                // The check is strict: with a deferment of 5, a difference of exactly 5 does not
                // snap.
                if (-deferment < diff && diff < deferment)
                {
                    emManager.mainWindow.SnapGuideLineVL.X1 = otherMargin.Left;
                    emManager.mainWindow.SnapGuideLineVL.X2 = otherMargin.Left;
                    emManager.mainWindow.SnapGuideLineVL.Visibility = Visibility.Visible;
                    result.bSnapedByVerticalLine = true;
                }
                // 右余白の位置合わせ
                diff = otherMargin.Right - moveBtnsMargin.Right;
                if (-deferment < diff && diff < deferment)
                {
                    // The right margin becomes an x coordinate: on an 800-wide grid, a right
                    // margin of 100 draws the line at 800 - 100 = 700.
                    emManager.mainWindow.SnapGuideLineVR.X1 = mainGrid.ActualWidth - otherMargin.Right;
                    emManager.mainWindow.SnapGuideLineVR.X2 = mainGrid.ActualWidth - otherMargin.Right;
                    emManager.mainWindow.SnapGuideLineVR.Visibility = Visibility.Visible;
                    result.bSnapedByVerticalLine = true;
                }
                // 上余白の位置合わせ
                diff = otherMargin.Top - moveBtnsMargin.Top;
                if (-deferment < diff && diff < deferment)
                {
                    emManager.mainWindow.SnapGuideLineHT.Y1 = otherMargin.Top;
                    emManager.mainWindow.SnapGuideLineHT.Y2 = otherMargin.Top;
                    emManager.mainWindow.SnapGuideLineHT.Visibility = Visibility.Visible;
                    result.bSnapedByHorizontalLine = true;
                }
                // 下余白の位置合わせ
                diff = otherMargin.Bottom - moveBtnsMargin.Bottom;
                if (-deferment < diff && diff < deferment)
                {
                    // When several buttons match the same side, the last one in the list sets the
                    // line position.
                    emManager.mainWindow.SnapGuideLineHB.Y1 = mainGrid.ActualHeight - otherMargin.Bottom;
                    emManager.mainWindow.SnapGuideLineHB.Y2 = mainGrid.ActualHeight - otherMargin.Bottom;
                    emManager.mainWindow.SnapGuideLineHB.Visibility = Visibility.Visible;
                    result.bSnapedByHorizontalLine = true;
                }
            }

            return result;
        }

        public void clearAllLine()
        {
            var mainWindow = emManager.mainWindow;
            mainWindow.SnapGuideLineVL.Visibility = Visibility.Hidden;
            mainWindow.SnapGuideLineVR.Visibility = Visibility.Hidden;
            mainWindow.SnapGuideLineHT.Visibility = Visibility.Hidden;
            mainWindow.SnapGuideLineHB.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Vertical lines come from left or right matches, horizontal lines from top or bottom
        /// matches.
        /// </summary>
        public class ApplySnapGuideLineResult
        {
            public bool bSnapedByHorizontalLine;
            public bool bSnapedByVerticalLine;

            /// <summary>
            /// Setting it writes the same value to both flags.
            /// </summary>
            public bool bSnaped
            {
                get
                {
                    return this.bSnapedByHorizontalLine || this.bSnapedByVerticalLine;
                }
                set
                {
                    this.bSnapedByHorizontalLine = value;
                    this.bSnapedByVerticalLine = value;
                }
            }
            /// <summary>
            /// Two results are equal when both flags match; null is never equal.
            /// </summary>
            public bool Equals(ApplySnapGuideLineResult other)
            {
                if (other == null)
                {
                    return false;
                }
                if (this.bSnapedByHorizontalLine == other.bSnapedByHorizontalLine &&
                    this.bSnapedByVerticalLine == other.bSnapedByVerticalLine)
                {
                    return true;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return 0;
            }
        }
    }
}
