/*
 * Records undoable edits of the touch buttons on the main grid. For each affected button, a record
 * keeps its id and ButtonSetting snapshots taken through Clone. executeUndo and executeRedo act on
 * the grid by removing the button with that id, rebuilding it from a snapshot, or both. Create and
 * Paste records undo by removing and redo by rebuilding, Cut does the reverse, and Edit swaps each
 * button between its before and after settings.
 */
using ScreenGamePad.Buttons;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ScreenGamePad.EditMode.UndoItems {
    /// <summary>
    /// ボタンの生成情報
    /// </summary>
    internal class UndoItem_Create : UndoItem, IUndoItem {
        // Undo を実行
        public void executeUndo( Grid MainGrid ) {
            foreach ( var item in this.undoButtonInfoList ) {
                // Scans from the end and stops at the first button with a matching id, so at most
                // one button is removed per entry. An entry whose id is not on the grid removes
                // nothing.
                for ( int i = MainGrid.Children.Count - 1; i >= 0; i-- ) {
                    TouchButtonBase btn = MainGrid.Children[i] as TouchButtonBase;
                    if ( btn != null &&
                         item.buttonId == btn.id ) {
                        MainGrid.Children.Remove( btn );
                        break;
                    }
                }
            }            
        }
        // Redo を実行
        public void executeRedo( Grid MainGrid ) {
            foreach ( var item in this.undoButtonInfoList ) {
                var btn = item.prevBtnSetting.Clone().Parse();
                // The rebuilt button gets the recorded id back so later undo or redo steps can
                // find it again.
                btn.id = item.buttonId;
                btn.addToGrid( MainGrid );
            }
        }


    }

    /// <summary>
    /// ボタンの編集情報
    /// </summary>
    internal class UndoItem_Edit : UndoItem, IUndoItem {
        // 処理を競合なしで、切り出せるパターンと切り出せないパターンがあるので、
        // undoButtonInfoList に追加する処理は切り出さない事にした
        public void addToUndoButtonInfoList( ButtonSetting prevBtnSetting, TouchButtonBase follButton ) {
            UndoButtonInfo info = new UndoButtonInfo();
            info.buttonId = follButton.id;
            info.prevBtnSetting = prevBtnSetting.Clone();
            info.follBtnSetting = follButton.Setting.Clone();
            this.undoButtonInfoList.Add( info );
        }
        // Undo を実行
        public void executeUndo( System.Windows.Controls.Grid MainGrid ) {
            // All matching buttons are removed before any is rebuilt, so the id search in the
            // first loop only sees buttons present before the call.
            foreach ( var item in this.undoButtonInfoList ) {
                for ( int i = MainGrid.Children.Count - 1; i >= 0; i-- ) {
                    TouchButtonBase btn = MainGrid.Children[i] as TouchButtonBase;
                    if ( btn != null &&
                         item.buttonId == btn.id ) {
                        MainGrid.Children.Remove( btn );
                        break;
                    }
                }
            }
            foreach ( var item in this.undoButtonInfoList ) {
                var btn = item.prevBtnSetting.Clone().Parse();
                btn.id = item.buttonId;
                btn.addToGrid( MainGrid );
            }
        }
        // Redo を実行
        public void executeRedo( System.Windows.Controls.Grid MainGrid ) {
            // Same two-phase replacement as undo, but each button is rebuilt from its after
            // snapshot.
            foreach ( var item in this.undoButtonInfoList ) {
                for ( int i = MainGrid.Children.Count - 1; i >= 0; i-- ) {
                    TouchButtonBase btn = MainGrid.Children[i] as TouchButtonBase;
                    if ( btn != null &&
                         item.buttonId == btn.id ) {
                        MainGrid.Children.Remove( btn );
                        break;
                    }
                }
            }

            foreach ( var item in this.undoButtonInfoList ) {
                var btn = item.follBtnSetting.Clone().Parse();
                btn.id = item.buttonId;
                btn.addToGrid( MainGrid );
            }
        }
    }

    /// <summary>
    /// ボタンのペースト情報
    /// </summary>
    internal class UndoItem_Paste : UndoItem, IUndoItem {
        // Undo を実行
        public void executeUndo( System.Windows.Controls.Grid MainGrid ) {
            foreach ( var item in this.undoButtonInfoList ) {
                for ( int i = MainGrid.Children.Count - 1; i >= 0; i-- ) {
                    TouchButtonBase btn = MainGrid.Children[i] as TouchButtonBase;
                    if ( btn != null &&
                         item.buttonId == btn.id ) {
                        MainGrid.Children.Remove( btn );
                        break;
                    }
                }
            }
        }
        // Redo を実行
        public void executeRedo( System.Windows.Controls.Grid MainGrid ) {
            // Redoing a paste rebuilds the pasted buttons with the same ids they had before the
            // undo.
            foreach ( var item in this.undoButtonInfoList ) {
                var btn = item.prevBtnSetting.Clone().Parse();
                btn.id = item.buttonId;
                btn.addToGrid( MainGrid );
            }
        }
    }

    /// <summary>
    /// ボタンのカット情報
    /// </summary>
    internal class UndoItem_Cut : UndoItem, IUndoItem {
        // Undo を実行
        public void executeUndo( Grid MainGrid ) {
            foreach ( var item in this.undoButtonInfoList ) {
                var btn = item.prevBtnSetting.Clone().Parse();
                btn.id = item.buttonId;
                btn.addToGrid( MainGrid );
            }
        }
        // Redo を実行
        public void executeRedo( Grid MainGrid ) {
            foreach ( var item in this.undoButtonInfoList ) {
                for ( int i = MainGrid.Children.Count - 1; i >= 0; i-- ) {
                    TouchButtonBase btn = MainGrid.Children[i] as TouchButtonBase;
                    if ( btn != null &&
                         item.buttonId == btn.id ) {
                        MainGrid.Children.Remove( btn );
                        break;
                    }
                }
            }
        }
    }


    #region Undo管理クラスの定義

    /// <summary>
    /// クラス間Undoインターフェイス
    /// </summary>
    public interface IUndoItem {
        void executeUndo( Grid MainGrid );
        void executeRedo( Grid MainGrid );
    }


    #region UndoItem の定義

    /// <summary>
    /// ボタン、プロパティ重複情報を物理削除しないように、論理削除したボタン情報を格納しておくためのメモリ領域
    /// </summary>
    internal class UndoButtonInfo {
        /// <summary>
        /// One button's entry in a record. Edit records fill both snapshots; the other records fill
        /// only prevBtnSetting.
        /// </summary>
        public int buttonId;

        public ButtonSetting prevBtnSetting;     // 前情報退避用REDO用にも共通で使ってるので注意
        /// <summary>
        /// Set only by UndoItem_Edit's addToUndoButtonInfoList and left null in other entries.
        /// </summary>
        public ButtonSetting follBtnSetting;     // 後情報退避用

        public UndoButtonInfo() { }
    }

    /// <summary>
    /// Undo情報の管理用
    /// ボタンの生成、編集、ペースト、カット操作時のUndo情報になる
    /// </summary>
    internal abstract class UndoItem {
        protected List<UndoButtonInfo> undoButtonInfoList;         // ボタン、プロパティ重複情報を物理削除しないように、論理削除したボタン情報を格納しておくためのメモリ領域
        public UndoItem() {
            this.undoButtonInfoList = new List<UndoButtonInfo>();
        }

        /// <summary>
        /// Snapshots the button's current setting as prevBtnSetting and leaves follBtnSetting null.
        /// Create, Paste and Cut records replay only this snapshot.
        /// </summary>
        public virtual void addToUndoButtonInfoList( TouchButtonBase btn ) {
            UndoButtonInfo info = new UndoButtonInfo();
            info.buttonId = btn.id;
            info.prevBtnSetting = btn.Setting.Clone();
            undoButtonInfoList.Add( info );
        }


    }
    #endregion
    #endregion
}
