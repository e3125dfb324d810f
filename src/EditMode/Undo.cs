/*
 * Keeps a linear undo and redo history with a cursor: currentIndex points at the last applied
 * item, and -1 means nothing remains to undo. Adding an item after some undos discards the items
 * past the cursor, so redo is no longer possible once a new action is recorded.
 */
using System.Collections.Generic;
using ScreenGamePad.EditMode.UndoItems;
using System.Windows.Controls;

namespace ScreenGamePad.EditMode
{
    public class Undo
    {
        /// <summary>
        /// Grid passed to every item when it is undone or redone.
        /// </summary>
        Grid MainGrid;
        List<IUndoItem> stack;
        int currentIndex;
        
        public bool IsEnableUndo
        {
            get
            {
                if (currentIndex < 0) return false;
                return true;
            }
        }

        public bool IsEnableRedo
        {
            get
            {
                // Redo is possible only when an item exists just past the cursor.
                int nextIndex = currentIndex + 1;
                if (stack.Count == 0) return false;
                if (nextIndex > stack.Count - 1) return false;
                return true;
            }
        }

        public Undo(Grid MainGrid)
        {
            this.MainGrid = MainGrid;
            stack = new List<IUndoItem>();
            currentIndex = -1;
        }

        /// <summary>
        /// Undoスタックにアイテムを積む
        /// 途中までundoした後に積む場合は、それより先の履歴を破棄する
        /// </summary>
        /// <param name="undoItem"></param>
        public void add(IUndoItem undoItem)
        {
            // もし、undoして、戻った位置より大きい履歴をもっていたら消す
            int diff = stack.Count - 1 - currentIndex;
            // Example: with 5 items and currentIndex 2, diff is 2 and the items at indexes 3 and 4
            // are discarded.
            if (diff > 0)
            {
                stack.RemoveRange(currentIndex + 1, diff);
            }
            stack.Add(undoItem);
            currentIndex++;
        }

        /// <summary>
        /// 現在のスタックポインターの位置にあるアイテムをundoし、
        /// スタックポインターを一つ減らす
        /// </summary>
        public void execute()
        {
            // With nothing to undo, this call does nothing.
            if (currentIndex < 0) return;
            stack[currentIndex].executeUndo(MainGrid);
            currentIndex--;
        }

        /// <summary>
        /// 現在のスタックポインターから一つ先の位置にあるアイテムをredoし、
        /// スタックポインターを一つ増やす
        /// </summary>
        public void executeRedo()
        {
            int tmpCurrentIndex = currentIndex + 1;
            if (tmpCurrentIndex > stack.Count - 1) return;
            stack[tmpCurrentIndex].executeRedo(MainGrid);
            currentIndex = tmpCurrentIndex;
        }

        /// <summary>
        /// Resets to the empty state, so both Undo and Redo report disabled.
        /// </summary>
        public void clear()
        {
            stack.Clear();
            currentIndex = -1;
        }
    }
}
