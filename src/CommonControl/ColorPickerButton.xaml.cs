/*
 * Shows the chosen color on a button and, when clicked, opens a non-modal ColorPickerDialog next
 * to it, seeded with that color. The dialog closes when it loses focus or on Cancel. Only its OK
 * button copies the dialog's preview color back into PickedColor and raises colorPicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScreenGamePad.CommonControl {
    /// <summary>
    /// ColorPickerButton.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorPickerButton : UserControl {
        /// <summary>
        /// Setting the color also repaints the button's swatch, so callers never update
        /// ButtonContentRect themselves.
        /// </summary>
        public Color PickedColor {
            get { return this._PickedColor; }
            set {
                this._PickedColor = value;
                this.ButtonContentRect.Fill = new SolidColorBrush( value );
            }
        }
        public string DialogHeaderTitle { get; set; }
        public event EventHandler colorPicked;

        private Color _PickedColor;
        public ColorPickerButton() {
            InitializeComponent();
        }

        private void Button_Click( object sender, RoutedEventArgs e ) {
            ColorPickerDialog dialog = new ColorPickerDialog();
            Point pos = this.Button1.PointToScreen( new Point( 0, 0 ) );
            dialog.PickedColorRect.Fill = new SolidColorBrush( this.PickedColor );
            dialog.setSliderFromBrush( new SolidColorBrush( this.PickedColor ) );
            dialog.HeaderTitle = DialogHeaderTitle;
            // Centers the dialog horizontally on this control: with the button at screen X 300,
            // Width 100 and a dialog Width of 200, Left is 300 + 50 - 100 = 250.
            dialog.Left = pos.X + this.Width / 2 - dialog.Width / 2;
            dialog.Top = pos.Y + this.Height - dialog.Height / 2;
            
            dialog.Show();

            // OK and Cancel close the dialog, which deactivates it while it is closing; a second
            // Close then would throw, so the flag skips it.
            bool isClosing = false;
            dialog.Closing += ( object _sender, System.ComponentModel.CancelEventArgs _e ) => { isClosing = true; };
            dialog.Deactivated += ( object _sender, EventArgs _e ) => {
                if ( dialog.IsVisible && isClosing == false ) { dialog.Close(); }
            };
            // Only an OK with a solid brush in the preview updates the color, and subscribers then
            // receive a null EventArgs.
            dialog.OK_Button.Click += ( object _sender, RoutedEventArgs _e ) => {
                var brush = dialog.PickedColorRect.Fill as SolidColorBrush;
                if ( brush != null ) {
                    this.PickedColor = brush.Color;
                    this.ButtonContentRect.Fill = new SolidColorBrush( this.PickedColor );
                    this.colorPicked?.Invoke( this, null );
                }
                dialog.Close();
            };
            
        }
    }

}
