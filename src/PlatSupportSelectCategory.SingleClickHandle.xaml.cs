/*
 * Blocks repeat runs of a wrapped click handler for roughly 800 ms: the first click invokes it and
 * sets a flag, and a delayed background task clears the flag again.
 */
namespace JalveTo
{
    public partial class PlatSupportSelectCategory : global::Xamarin.Forms.ContentPage
    {
        public class SingleClickHandle
        {
            bool hasClicked;
            System.Action<object, System.EventArgs> _setClick;
            public SingleClickHandle(System.Action<object, System.EventArgs> setClick) { this._setClick = setClick; }
            /// <summary>
            /// Reset is started for ignored clicks too, so each click schedules its own flag clear
            /// 800 ms later.
            /// </summary>
            public void Click(object s, System.EventArgs e) { if (!this.hasClicked) { _setClick.Invoke(s, e); this.hasClicked = true; } Reset(); }
            private async void Reset() { await System.Threading.Tasks.Task.Delay(800); await System.Threading.Tasks.Task.Run(() => { this.hasClicked = false; }); }
        }
    }
}
