using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Image that a pinch scales (from 1 up), for the partner's full-screen pictures.
    /// </summary>
    public class ZoomImage : Image
    {
        double startScale = 1;

        public ZoomImage()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
                startScale = Scale;
            else if (e.Status == GestureStatus.Running)
                Scale = System.Math.Max(1, Scale + (e.Scale - 1) * startScale);
        }
    }
}
