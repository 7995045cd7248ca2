namespace JalveTo
{
    /// <summary>
    /// The segmented control of the comp-off project search on iOS (Android shows the plain one).
    /// </summary>
    public class CustomSegmentedControl : SegmentedControl.FormsPlugin.Abstractions.SegmentedControl
    {
    }
}
