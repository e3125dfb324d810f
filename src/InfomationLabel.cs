/*
 * Shows a temporary message label centred on the main window's root grid and fades it out using a
 * 50 ms dispatcher timer. showInfo replaces the text, moves the label to the top of the grid's
 * children and restarts the countdown. After the requested number of seconds, each tick lowers the
 * opacity by 0.1 until it reaches zero, and then the label is removed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ScreenGamePad
{
    public class InfomationLabel
    {
        Grid rootGrid;

        Label infoLabel;
        DispatcherTimer showTimer;
        const int interval = 50;

        private int currCnt;
        private int showEndCnt;
        private int showSec;

        public InfomationLabel(MainWindow mainWindow)
        {
            rootGrid = mainWindow.RootGrid;

            infoLabel = new Label();
            infoLabel.Background = new SolidColorBrush(Color.FromRgb(0xf0, 0xf0, 0xf0));
            infoLabel.BorderThickness = new Thickness(1);
            infoLabel.BorderBrush = new SolidColorBrush(Colors.DimGray);

            infoLabel.FontSize = 25;
            infoLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            infoLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            showTimer = new DispatcherTimer(DispatcherPriority.Normal);
            showTimer.Interval = new TimeSpan(0, 0, 0, 0, interval);
            showTimer.Tick += new EventHandler(showTimer_Ticked);

            currCnt = 0;
            showEndCnt = 100;
            showSec = 0;
        }

        public void showInfo(String text, int sec, int priority)
        {
            infoLabel.Content = text;
            infoLabel.Opacity = 0.7;
            // Removing before adding prevents a duplicate child and places the label last, so it
            // draws above the other children.
            rootGrid.Children.Remove(infoLabel);
            rootGrid.Children.Add(infoLabel);

            if (showTimer != null)
                showTimer.Stop();
            showTimer.Start();

            currCnt = 0;
            showSec = sec;
            // Converts seconds to ticks: for example, 3 seconds gives 3000 / 50 = 60 ticks before
            // fading starts.
            showEndCnt = showSec * 1000 / interval;
         }

        // 一定時間ごとの処理
        private void showTimer_Ticked(object sender, EventArgs e)
        {
            currCnt++;

            if (currCnt > showEndCnt)
            {
                // Starting from 0.7, the fade takes about seven or eight ticks, roughly 350 to 400
                // ms.
                infoLabel.Opacity -= 0.1;
                if (infoLabel.Opacity <= 0)
                {
                    showTimer.Stop();
                    rootGrid.Children.Remove(infoLabel);
                }
            }
        }
    }
}
