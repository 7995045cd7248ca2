using System;
using System.Threading.Tasks;

namespace JalveTo
{
    /// <summary>
    /// Used to stop double click of button.
    /// 
    ///  How to implement:
    ///  1.Create a member variable in .cs and xaml.cs page 
    ///    SingleClickHandle singleClickHandle;   
    ///  2.Initialize the created member variable in public constructor with parameter as method that would occur on Click event
    ///     
    ///         singleClickHandle = new SingleClickHandle(btnSave_Tapped); // when pass parameter
    ///         
    ///         or 
    ///         
    ///         singleClickHandle = new SingleClickHandle((s, e) => { BtnStep4_Click(s, e); });  // pass function return type string use this lambda expression.
    ///  3.Finally add the member SingleClickHandle method Clicked on button click
    ///    btnSave.Clicked += singleClickHandle.Click;
    /// </summary>
    public class SingleClickHandle
    {
        private Action<object, EventArgs> _setClick;

        public SingleClickHandle(Action<Object, EventArgs> setClick)
        {
            _setClick = setClick;
        }

        private bool hasClicked = false;
        /// <summary>
        /// Only the first call is forwarded. Later calls are dropped until a reset clears the flag,
        /// and every call, forwarded or dropped, starts its own reset.
        /// </summary>
        public void Click(object s, EventArgs e)
        {
            if (!hasClicked)
            {
                _setClick(s, e);
                hasClicked = true;
            }
            Reset();
        }

        /// <summary>
        /// This is async void, so Click returns without waiting for the delay.
        /// </summary>
        private async void Reset()
        {
            // 800 ms is the window during which repeated taps are ignored.
            await Task.Delay(800);
            await Task.Run(() => hasClicked = false);
        }
    }

}
