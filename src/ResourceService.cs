/*
 * A single shared holder of the generated Resources object, which bindings read localized strings
 * from. ChangeCulture sets the resource culture, using the current culture for "Auto". It then
 * raises PropertyChanged for Resources so that bound texts re-read in the new language.
 */
using System.Globalization;
using System.ComponentModel;
using ScreenGamePad.Properties;
using System.Runtime.CompilerServices;

namespace ScreenGamePad
{
    public class ResourceService : INotifyPropertyChanged
    {
        private readonly Resources _resources = new Resources();
        // 公開するリソース。バインディングで利用する
        public Resources Resources
        {
            get { return _resources; }
        }

        // インスタンス
        public static readonly ResourceService _current = new ResourceService();
        public static ResourceService Current
        {
            get { return _current; }
        }

        // 表示文字列変更時の通知デリゲート
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means an unsubscribe between the check and the call cannot
            // lead to a call on null.
            var ev = PropertyChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs(propertyName));
        }

        // カルチャを変更して通知
        public void ChangeCulture(string name)
        {
            if (name == "Auto")
            {
                // カルチャ指定をしないとき
                Resources.Culture = CultureInfo.CurrentCulture;
            }
            else
            {
                Resources.Culture = CultureInfo.GetCultureInfo(name);
            }
            RaisePropertyChanged("Resources");
        }
    }
}
