/*
 * Builds, in code, a fixed-size skill card: a rounded frame holding a four-row grid, with a
 * caption on the left of each row and a bound, right-aligned value on the right. Each call to
 * LoadDataTemplate creates a new frame, grid and labels. The two helpers place every label in its
 * row and share one dynamic label style.
 */
using Xamarin.Forms;

namespace JalveTo.Views {

	public partial class CompetencyCornerPage : ContentPage {
		private sealed class SkillCardTemplate {
			internal object LoadDataTemplate() {
				var frame = new Frame {
					HasShadow = false,
					CornerRadius = 5f,
					WidthRequest = 220d,
					Padding = new Thickness(0),
					IsClippedToBounds = true
				};
				// A dynamic resource rather than a fixed color, so a change to "PageHighlited" in
				// the resources recolors the card at runtime.
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

				// Four fixed 35-unit rows make the card 140 units tall. The star columns share the
				// width 50:60, roughly 100 and 120 of the 220 requested.
				var grid = new Grid {
					RowDefinitions = {
						new RowDefinition { Height = 35 },
						new RowDefinition { Height = 35 },
						new RowDefinition { Height = 35 },
						new RowDefinition { Height = 35 }
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) }
					}
				};

				grid.Children.Add(CreateCaption("Area", 0, new Thickness(10d, 5d, 0d, 0d)));
				grid.Children.Add(CreateCaption("Proficiency", 1, new Thickness(10d, 0d, 0d, 5d)));
				grid.Children.Add(CreateCaption("Last used", 2, new Thickness(10d, 0d, 0d, 5d)));
				grid.Children.Add(CreateCaption("Years worked", 3, new Thickness(10d, 0d, 0d, 5d)));

				// The skill name gets a smaller left margin (50, not 100) for more room, and is
				// cut off with an ellipsis instead of wrapping past its 35-unit row.
				var skillName = CreateValue("SkillName", 0, new Thickness(50d, 5d, 10d, 5d));
				skillName.LineBreakMode = LineBreakMode.TailTruncation;
				grid.Children.Add(skillName);
				grid.Children.Add(CreateValue("Proficiency", 1, new Thickness(100d, 0d, 10d, 5d)));
				grid.Children.Add(CreateValue("Last_UsedDate", 2, new Thickness(100d, 0d, 10d, 5d)));
				grid.Children.Add(CreateValue("MonthsWorked", 3, new Thickness(100d, 0d, 10d, 5d)));

				frame.Content = grid;
				return frame;
			}

			private static Label CreateCaption(string text, int row, Thickness margin) {
				var label = new Label {
					Text = text,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Margin = margin
				};
				Grid.SetRow(label, row);
				Grid.SetColumn(label, 0);
				label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
				return label;
			}

			private static Label CreateValue(string path, int row, Thickness margin) {
				var label = new Label {
					HorizontalOptions = LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Margin = margin
				};
				// The path is resolved against the BindingContext the card inherits, so the bound
				// items need properties with these exact names.
				label.SetBinding(Label.TextProperty, path);
				Grid.SetRow(label, row);
				Grid.SetColumn(label, 0);
				// Spanning both columns together with EndAndExpand pushes the value to the card's
				// right edge. The margin keeps it clear of the caption.
				Grid.SetColumnSpan(label, 2);
				label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
				return label;
			}
		}
	}
}
