/*
 * Pans the content with a finger, clamped so it never moves past its own edges. _x and _y hold the
 * offset reached at the end of the previous pan, and each running update adds the gesture's total
 * movement to it.
 */
using System;
using Xamarin.Forms;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
    /// <summary>
    /// Lets the finger move its content (the article's image) about, within the content's bounds.
    /// </summary>
    public class PanContainer : ContentView
    {
        double _x, _y;

        public PanContainer()
        {
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null)
            {
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // The limit is half the overflow of the scaled content: content 400 wide at
                    // scale 2 in a 400-wide container can move 200 either way, and content no
                    // bigger than the container cannot move.
                    var maxX = Math.Max(0, (Content.Width * Content.Scale - Width) / 2);
                    var maxY = Math.Max(0, (Content.Height * Content.Scale - Height) / 2);
                    Content.TranslationX = Math.Max(-maxX, Math.Min(maxX, _x + e.TotalX));
                    Content.TranslationY = Math.Max(-maxY, Math.Min(maxY, _y + e.TotalY));
                    break;
                case GestureStatus.Completed:
                    _x = Content.TranslationX;
                    _y = Content.TranslationY;
                    break;
            }
        }
    }
}
