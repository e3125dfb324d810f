/*
 * Lets the user build a color by clicking a swatch rectangle or by moving the R, G and B sliders,
 * and shows the result in PickedColorRect. A swatch click sets the sliders, and each slider change
 * rebuilds the preview from all three slider values. The window can be dragged from anywhere and
 * returns to its initial size on each left button release.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScreenGamePad.CommonControl {
    /// <summary>
    /// ColorPickerDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorPickerDialog : Window {
        public string HeaderTitle {
            get { return this.TextBlock_Title.Text; }
            set { this.TextBlock_Title.Text = value; }
        }
        private Size defaultWndSize;
        public ColorPickerDialog() {
            InitializeComponent();
        
            //---------
            // event
            //---------
            this.MouseLeftButtonDown += ( object sender, MouseButtonEventArgs e ) => {
                if ( e.ButtonState != MouseButtonState.Pressed ) { return; }
                DragMove();
            };

            // Captured after InitializeComponent, so it holds the size from the XAML, which each
            // left button release restores.
            defaultWndSize = new Size( this.Width, this.Height );
            // プレビュー状態にして、拡大を解除する
            this.PreviewMouseLeftButtonUp += ( object sender, MouseButtonEventArgs e ) => {
                this.Width = defaultWndSize.Width;
                this.Height = defaultWndSize.Height;
            };
        }

        private void ColorRectClicked( object sender, RoutedEventArgs e ) {
            var rect = sender as Rectangle;
            if ( rect == null ) { return; }
            // Clone gives the preview its own modifiable copy of the swatch's brush rather than
            // the same instance.
            this.PickedColorRect.Fill = rect.Fill.Clone();
            setSliderFromBrush( this.PickedColorRect.Fill );
        }

        /// <summary>
        /// Non-solid brushes are ignored. Each assignment that changes a slider raises its
        /// ValueChanged and rebuilds the preview, so once B is set the preview reflects all three
        /// channels.
        /// </summary>
        public void setSliderFromBrush( Brush brush ) {
            var solidBrush = brush as SolidColorBrush;
            if ( solidBrush != null ) {
                this.Slider_R.Value = solidBrush.Color.R;
                this.Slider_G.Value = solidBrush.Color.G;
                this.Slider_B.Value = solidBrush.Color.B;
            }
        }

        private void OK_Button_Click( object sender, RoutedEventArgs e ) { }

        private void Cancel_Button_Click( object sender, RoutedEventArgs e ) {
            this.Close();
        }

        private void Slider_R_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e ) {
            var val_d = (int)e.NewValue;
            // The text block can still be null if the event is raised while the XAML is being
            // loaded, and returning here avoids a null reference.
            if ( this.TextBlock_R == null ) { return; }
            this.TextBlock_R.Text = val_d.ToString();             
            updatePickedColorRect();
        }

        private void Slider_G_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e ) {
            var val_d = (int)e.NewValue;
            if ( this.TextBlock_G == null ) { return; }
            this.TextBlock_G.Text = val_d.ToString();
            updatePickedColorRect();
        }

        private void Slider_B_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e ) {
            var val_d = (int)e.NewValue;
            if ( this.TextBlock_B == null ) { return; }
            this.TextBlock_B.Text = val_d.ToString();
            updatePickedColorRect();

        }

        private void updatePickedColorRect() {
            // The casts truncate the slider doubles, so 127.9 becomes 127. FromRgb makes the
            // result fully opaque, so any alpha from a clicked swatch is lost once a slider
            // changes.
            var valR = (byte)this.Slider_R.Value;
            var valG = (byte)this.Slider_G.Value;
            var valB = (byte)this.Slider_B.Value;
            SolidColorBrush brush = new SolidColorBrush( Color.FromRgb( valR, valG, valB ) );
            this.PickedColorRect.Fill = brush;
        }
    }

    
}
