/*
 * Tracks a mouse drag of the selected touch buttons in edit mode as a three-state machine.
 * clickDown records the start point and arms Selected; move either promotes the drag to Moving
 * once the pointer passes a threshold or shifts the buttons; moveEnd records an undo entry and
 * resets. When the drag starts, the selection's settings are cloned into
 * emManager.prevButtonSettings, and every move offsets from those snapshots by the total pointer
 * delta instead of adding up small steps, so both lists must stay index-aligned. While moving, it
 * also feeds the group's margin to the snap guide and holds a snapped axis until the pointer
 * leaves the hit point by more than 5 units, unless Shift or Ctrl is held.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ScreenGamePad.Buttons;

namespace ScreenGamePad.EditMode {
    public class DragMove {
        public enum ButtonDragState {
            Wait = 0,
            Selected = 1,
            Moving = 2,
        }
        private EditModeManager emManager;
        private MainWindow mainWindow;
        private System.Windows.Controls.Grid mainGrid;
        /// <summary>
        /// Pointer position at clickDown; every delta in move is measured from here.
        /// </summary>
        private System.Windows.Point clickPos;
        /// <summary>
        /// Snap result from the previous move, compared with the new one to notice a fresh snap;
        /// moveEnd clears its bSnaped flag.
        /// </summary>
        private SnapGuide.ApplySnapGuideLineResult snapGuideResult;
        /// <summary>
        /// Pointer position at which the current snap happened, tracked separately per axis.
        /// </summary>
        private System.Windows.Point snapGuideHitPos;
        /// <summary>
        /// Per-axis threshold in pointer units, 20 by default, and the distance must exceed it:
        /// moving 20 across and 5 down stays Selected, while 21 across starts the drag.
        /// </summary>
        public int paramForDragStart { get; set; }
        public ButtonDragState state { get; set; }

        public DragMove(EditModeManager _emManager) {
            this.emManager = _emManager;
            this.mainWindow = _emManager.mainWindow;
            this.mainGrid = _emManager.mainWindow.MainGrid;
            this.snapGuideHitPos = new System.Windows.Point(0, 0);
            this.snapGuideResult = new SnapGuide.ApplySnapGuideLineResult();
            this.paramForDragStart = 20;
            this.state = ButtonDragState.Wait;
        }

        /// <summary>
        /// 左クリック押しで呼び出す
        /// </summary>
        public void clickDown(System.Windows.Point pt) {
            this.clickPos = pt;
            this.state = ButtonDragState.Selected;
        }

        /// <summary>
        /// ボタンを動かす
        /// </summary>
        public void move(System.Windows.Point pt) {
            // The delta is taken from the total travel since clickDown, not from the previous move
            // call.
            System.Windows.Vector vec = pt - this.clickPos;
            switch (this.state) {
                case ButtonDragState.Wait:
                    break;
                case ButtonDragState.Selected:
                    //指定の長さ以上動かしたらドラッグ開始
                    if (vec.X < 0) { vec.X = -vec.X; }
                    if (vec.Y < 0) { vec.Y = -vec.Y; }
                    if (vec.X > this.paramForDragStart || vec.Y > this.paramForDragStart) {
                        //ドラッグ開始
                        //クリックしたボタンが選択リストに含まれていない場合、
                        //選択リストを一旦クリアして、クリックしたボタンを編集対象にして
                        if (emManager.selectedButtons.Contains(emManager.clickedButton) == false) {
                            emManager.clearSelectedButtons();
                            emManager.selectedButtons.Add(emManager.clickedButton);
                            emManager.clickedButton.changeToPressedColor();
                        }
                        //もし1個しか選択していない場合、選択中じゃなくクリック操作にするので
                        emManager.clickedButton = null;

                        //選択中のボタン設定を保存
                        emManager.prevButtonSettings.Clear();
                        foreach (TouchButtonBase tbm in emManager.selectedButtons) {
                            emManager.prevButtonSettings.Add(tbm.Setting.Clone());
                        }
                        //状態を移動中に
                        state = ButtonDragState.Moving;

                        // Runs once per drag, before the Moving branch first calls
                        // applySnapGuideLine.
                        emManager.snapGuide.setSnapGuideInfo();
                    }
                    break;
                case ButtonDragState.Moving:
                    System.Windows.Vector snapGuideHitVec=new System.Windows.Vector(0,0);

                    //吸着していた場合、ドラッグ直前に吸着した位置からキーが離れるまで
                    //マウス位置からドラッグが始まらないようにvecを調整
                    if (snapGuideResult.bSnaped && 
                        Keyboard.IsKeyDown(Key.LeftShift)==false &&
                        Keyboard.IsKeyDown(Key.RightShift) == false&&
                        Keyboard.IsKeyDown(Key.LeftCtrl) == false&&
                        Keyboard.IsKeyDown(Key.RightCtrl)==false
                        ) {
                        // Hold on a snapped axis: with a horizontal snap hit at Y=100, a pointer
                        // at Y=103 reduces vec.Y by 3, freezing the delta at the hit point; at
                        // Y=106 the distance 6 exceeds 5, so the flag is dropped and the full
                        // delta applies again.
                        double snapGuideSnapedRange = 5;
                        snapGuideHitVec = pt - snapGuideHitPos;
                        System.Windows.Vector snapGuideHitVecRangeCheck = snapGuideHitVec;
                        if (snapGuideHitVecRangeCheck.X < 0) { snapGuideHitVecRangeCheck.X = -snapGuideHitVecRangeCheck.X; }
                        if (snapGuideHitVecRangeCheck.Y < 0) { snapGuideHitVecRangeCheck.Y = -snapGuideHitVecRangeCheck.Y; }

                        // A horizontal guide fixes Y and a vertical guide fixes X, so each is
                        // checked against its own axis.
                        if (snapGuideResult.bSnapedByHorizontalLine) {
                            if (snapGuideHitVecRangeCheck.Y > snapGuideSnapedRange) {
                                snapGuideResult.bSnapedByHorizontalLine = false;
                            } else {
                                vec.Y -= snapGuideHitVec.Y;
                            }
                        }
                        if (snapGuideResult.bSnapedByVerticalLine) {
                            if (snapGuideHitVecRangeCheck.X > snapGuideSnapedRange) {
                                snapGuideResult.bSnapedByVerticalLine = false;
                            } else {
                                vec.X -= snapGuideHitVec.X;
                            }
                        }
                    }

                    //ドラッグしたベクトルをもとに動かし先を指定して、
                    for (int i = 0; i < emManager.selectedButtons.Count; i++) {
                        System.Windows.Thickness t = new System.Windows.Thickness(0);
                        // Right and Bottom shift opposite to Left and Top, so a stretched button
                        // keeps its size: Left 10 and Right 30 with vec.X 5 become 15 and 25.
                        t.Left = emManager.prevButtonSettings[i].Margin.Left + vec.X;
                        t.Top = emManager.prevButtonSettings[i].Margin.Top + vec.Y;
                        t.Right = emManager.prevButtonSettings[i].Margin.Right - vec.X;
                        t.Bottom = emManager.prevButtonSettings[i].Margin.Bottom - vec.Y;
                        emManager.selectedButtons[i].Setting.Margin = t;
                        emManager.selectedButtons[i].updateVisual(true);
                    }

                    //スナップガイド吸着させる
                    emManager.snapGuide.moveBtnsMargin = new System.Windows.Thickness(
                        emManager.snapGuide.moveBtnsMarginPrev.Left + vec.X,
                        emManager.snapGuide.moveBtnsMarginPrev.Top + vec.Y,
                        emManager.snapGuide.moveBtnsMarginPrev.Right - vec.X,
                        emManager.snapGuide.moveBtnsMarginPrev.Bottom - vec.Y);

                    //スナップガイドに吸着させる
                    var res = emManager.snapGuide.applySnapGuideLine(0.5, false);
                    // The hit position is updated only when a snap occurs and differs from the
                    // previous result. An axis still flagged from the previous snap keeps its old
                    // hit coordinate, and other axes take the current pointer. An axis released
                    // above has already had its flag cleared, so it takes the pointer value.
                    if (res.bSnaped == true && snapGuideResult.Equals(res) == false) {
                        //吸着後 吸着ガイドにあわせて吸着した位置を更新
                        System.Windows.Point _snapGuideHitPos = new System.Windows.Point(pt.X, pt.Y);

                        if (snapGuideResult.bSnapedByHorizontalLine) {//水平方向
                            _snapGuideHitPos.Y = snapGuideHitPos.Y;
                        }

                        if (snapGuideResult.bSnapedByVerticalLine) {//垂直方向
                            _snapGuideHitPos.X = snapGuideHitPos.X;
                        }
                        snapGuideHitPos = _snapGuideHitPos;
                    }
                    //吸着状況を更新
                    snapGuideResult = res;

                    break;
            }
        }

        /// <summary>
        /// 左クリック放したら呼び出す
        /// </summary>
        public void moveEnd() {
            //移動中だったなら
            if (state == ButtonDragState.Moving) {
                //undo記録
                UndoItems.UndoItem_Edit undoItem = new UndoItems.UndoItem_Edit();
                // One undo item covers the whole drag and pairs each pre-drag snapshot with its
                // button by index.
                for (int i = 0; i < emManager.selectedButtons.Count; i++) {
                    undoItem.addToUndoButtonInfoList(
                        emManager.prevButtonSettings[i],
                        emManager.selectedButtons[i]);
                }
                emManager.undo.add(undoItem);
            }
            // Only bSnaped is reset; that is enough, because the hold in move needs bSnaped before
            // it looks at the axis flags.
            snapGuideResult.bSnaped = false;
            state = ButtonDragState.Wait;
        }

        public void moveCancel() {
            // Only the state is reset: no undo entry is recorded, the buttons keep their current
            // margins and the snap result is left as it is.
            state = ButtonDragState.Wait;
        }
    }
}
