/*
 * Builds cells for the page's skill lists: both factory methods return a new ViewCell holding a
 * small-font label whose text is bound to each row's "skill_name" value.
 */
using Xamarin.Forms;

namespace JalveTo.Views
{
    public partial class CompetencyPage : KeyboardResizingContentPage
    {
        private static ViewCell CreateSkillNameItemCell()
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            // The "skill_name" path is resolved against each row's binding context, so the row
            // items must expose a property by that name.
            label.SetBinding(Label.TextProperty, "skill_name");

            var skillNameItemCell = new ViewCell();
            skillNameItemCell.View = label;
            return skillNameItemCell;
        }

        /// <summary>
        /// Builds the same label and binding as CreateSkillNameItemCell, so an edit to one method
        /// does not carry over to the other.
        /// </summary>
        private static ViewCell CreateGraphicItemCell()
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            label.SetBinding(Label.TextProperty, "skill_name");

            var graphicItemCell = new ViewCell();
            graphicItemCell.View = label;
            return graphicItemCell;
        }
    }
}
