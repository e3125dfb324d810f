/*
 * A flat button whose corner rounding comes from its DataContext, a BindingValue wrapping a
 * CornerRadius. Each set and clear method swaps in a new wrapper with the wanted corners.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScreenGamePad.CommonControl {
    /// <summary>
    /// Holds one value in the val property so a binding can read it. It raises no change
    /// notifications.
    /// </summary>
    class BindingValue<T> {
        public T val { get; set; }
        public BindingValue( T t_val ) {
            this.val = t_val;
        }
    }


    /// <summary>
    /// FlatButton.xaml の相互作用ロジック
    /// </summary>
    public partial class FlatButton : UserControl {
        private string title;
        public string Title {
            get { return title; }
        }

        /// <summary>
        /// Leaves Title null and DataContext unset, so no corner radius is supplied.
        /// </summary>
        public FlatButton() {
            InitializeComponent();
        }
        public FlatButton( string title ) {
            InitializeComponent();

            this.title = title;
            this.Button.Content = this.title;

            this.DataContext = new BindingValue<CornerRadius>(new CornerRadius( 0 ));

        }

        /// <summary>
        /// A new wrapper is assigned each time because changing val would not notify bindings.
        /// CornerRadius takes top-left, top-right, bottom-right and bottom-left, so only the left
        /// corners are rounded here.
        /// </summary>
        public void setLeftCornerRadius( double rad ) {
            this.DataContext = new BindingValue<CornerRadius>( new CornerRadius( rad, 0, 0, rad ) );
        }
        public void setRightCornerRadius( double rad ) {
            this.DataContext = new BindingValue<CornerRadius>( new CornerRadius( 0, rad, rad, 0 ) );
        }
        public void setAllCornerRadius( double rad ) {
            this.DataContext = new BindingValue<CornerRadius>( new CornerRadius( rad ) );
        }
        public void clearCornerRadius() {
            this.DataContext = new BindingValue<CornerRadius>( new CornerRadius( 0 ) );
        }
    }
}
