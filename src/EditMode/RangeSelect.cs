/*
 * Lets the user drag a rubber-band rectangle over the main grid and selects every button it
 * touches. A small state machine drives it: clickDown records the press point, move switches to
 * Selecting once the drag passes a threshold on either axis, and while selecting it sizes a
 * translucent rectangle through its margins. moveEnd replaces the selection with all intersecting
 * buttons, while moveCancel only removes the rectangle; both return to Wait.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

using ScreenGamePad.Buttons;

namespace ScreenGamePad.EditMode
{
    public class RangeSelect
    {
        private EditModeManager emManager;
        private MainWindow mainWindow;
        private System.Windows.Controls.Grid mainGrid;
        /// <summary>
        /// A single rectangle, reused for every drag, is added to the grid while selecting and
        /// removed afterwards.
        /// </summary>
        private Rectangle rect;
        private Point clickPos;
        
        /// <summary>
        /// Drag distance in pixels, 20 by default, that must be passed before a press turns into a
        /// range selection.
        /// </summary>
        public int paramForRangeSelection { get; set; }
        public RangeSelectionState state { get; set; }

        public RangeSelect(EditModeManager editModeManager)
        {
            emManager = editModeManager;
            mainWindow = editModeManager.mainWindow;
            mainGrid = editModeManager.mainWindow.MainGrid;
            rect = new Rectangle();
            rect.Fill = new SolidColorBrush(Colors.LightSkyBlue);
            rect.Opacity = 0.1;
            rect.StrokeThickness = 2;
            rect.Stroke = new SolidColorBrush(Colors.Blue);

            paramForRangeSelection = 20;
            state = RangeSelectionState.Wait;
        }

        public void clickDown(Point pt)
        {
            clickPos = pt;
            state = RangeSelectionState.ClickBackground;
        }

        public void move(Point pt)
        {
            Vector vector = pt - clickPos;
            switch (state)
            {
                case RangeSelectionState.Wait:
                    break;

                case RangeSelectionState.ClickBackground:
                    // Absolute distances. Example: a press at (100,100) and a move to (115,125)
                    // give 15 and 25, and 25 > 20 starts selecting.
                    if (vector.X < 0) vector.X = -vector.X;
                    if (vector.Y < 0) vector.Y = -vector.Y;

                    if (vector.X > paramForRangeSelection || vector.Y > paramForRangeSelection)
                    {
                        state = RangeSelectionState.Selecting;
                        // Removing before adding keeps the rectangle in the grid exactly once and
                        // makes it the last child, drawn on top.
                        mainGrid.Children.Remove(rect);
                        mainGrid.Children.Add(rect);
                    }
                    break;

                case RangeSelectionState.Selecting:
                    // The rectangle spans from the smaller to the larger coordinate whichever way
                    // the drag goes. Example: on an 800-wide grid, a press at X 300 dragged to 200
                    // gives Left 200 and Right 800 - 300 = 500.
                    Thickness margin = new Thickness(0);
                    if (vector.X > 0)
                    {
                        margin.Left = clickPos.X;
                        margin.Right = mainGrid.ActualWidth - pt.X;
                    }
                    else
                    {
                        margin.Left = pt.X;
                        margin.Right = mainGrid.ActualWidth - clickPos.X;
                    }
                    if (vector.Y > 0)
                    {
                        margin.Top = clickPos.Y;
                        margin.Bottom = mainGrid.ActualHeight - pt.Y;
                    }
                    else
                    {
                        margin.Top = pt.Y;
                        margin.Bottom = mainGrid.ActualHeight - clickPos.Y;
                    }

                    rect.Margin = margin;
                    rect.Visibility = Visibility.Visible;
                    break;
            }
        }

        public void moveEnd()
        {
            // The selection is replaced, not extended, using the rectangle margin left by the last
            // move.
            emManager.clearSelectedButtons();

            foreach (var obj in mainGrid.Children)
            {
                var button = obj as TouchButtonBase;
                if (button != null && isIntersectMargin(
                    mainGrid.ActualWidth, mainGrid.ActualHeight, rect.Margin, button.getTrueMargin(mainGrid)))
                {
                    emManager.selectedButtons.Add(button);
                    button.changeToPressedColor();
                }
            }
            mainGrid.Children.Remove(rect);
            rect.Visibility = Visibility.Hidden;
            state = RangeSelectionState.Wait;
        }

        public void moveCancel()
        {
            mainGrid.Children.Remove(rect);
            rect.Visibility = Visibility.Hidden;
            state = RangeSelectionState.Wait;
        }

        /// <summary>
        /// Converts both margins to rectangles inside the parent and tests for overlap. The
        /// comparisons are inclusive, so rectangles that only share an edge count as intersecting.
        /// </summary>
        public bool isIntersectMargin(double parentWidth, double parentHeight, Thickness margin1, Thickness margin2)
        {
            Rect rectA = new Rect(new Point(margin1.Left, margin1.Top), new Point(parentWidth - margin1.Right, parentHeight - margin1.Bottom));
            Rect rectB = new Rect(new Point(margin2.Left, margin2.Top), new Point(parentWidth - margin2.Right, parentHeight - margin2.Bottom));

            if (rectA.Left <= rectB.Right && rectB.Left <= rectA.Right &&
                rectA.Top <= rectB.Bottom && rectB.Top <= rectA.Bottom)
                return true;

            return false;
        }

        /// <summary>
        /// Wait: idle; ClickBackground: pressed but under the threshold; Selecting: rectangle
        /// shown.
        /// </summary>
        public enum RangeSelectionState
        {
            Wait,
            ClickBackground,
            Selecting,
        }
    }
}
