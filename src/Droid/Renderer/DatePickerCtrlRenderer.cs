/*
 * Styles the native picker of a DatePickerCtrl by its LineColor. When the color's hex matches
 * either of the two listed values, it keeps the default background and tints it with that color.
 * Any other color swaps in a white rounded box with a light gray stroke, 14sp text and inner
 * padding.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalveTo.Droid.Renderer
{
    class DatePickerCtrlRenderer : DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);


            var baseBorder = e.NewElement as DatePickerCtrl;
            // Other DatePicker types, and a null new element on detach, keep the base styling.
            if (baseBorder == null)
                return;
            // lc starts as a placeholder and is replaced by the ToHex text whenever that is
            // non-empty. The placeholder matches neither listed value, so it leads to the boxed
            // style.
            var lc = "1";
            if (!string.IsNullOrEmpty(Convert.ToString(baseBorder.LineColor.ToHex())))
            {
                lc = baseBorder.LineColor.ToHex();

            }



            if (lc != "#FF3E6D94" && lc != "#FF000000")
            {

                Control.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Control.SetPadding(30, 20, 30, 20);

                GradientDrawable daterpicekr = new GradientDrawable();
                daterpicekr.SetColor((int)Android.Graphics.Color.White);
                daterpicekr.SetCornerRadius(20);
                daterpicekr.SetStroke(3, Android.Graphics.Color.LightGray);

                Control.SetBackground(daterpicekr);
                // The same drawable is set through both the newer and the older background setter.
                Control.SetBackgroundDrawable(daterpicekr);

            }
            else
            {
                // The color is taken from LineColor itself, so the underline is tinted with the
                // same color that was compared as hex.
                PorterDuffColorFilter datepickerFilter = new PorterDuffColorFilter(baseBorder.LineColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.Background.SetColorFilter(datepickerFilter);
            }

        }
    }
}
