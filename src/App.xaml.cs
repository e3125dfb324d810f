/*
 * Reports any exception left unhandled on the UI dispatcher in a message box showing its type and
 * message.
 */
using System;
using System.Windows;

namespace ScreenGamePad
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            System.Windows.MessageBox.Show(
            String.Format("大変申し訳けありません。システムエラーが発生しました。\n"
                + " ({0} {1})", e.Exception.GetType(), e.Exception.Message)
            );
            // Marking it handled keeps the application running instead of terminating.
            e.Handled = true;
        }
    }
}
