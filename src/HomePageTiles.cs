/*
 * Builds in code the visual tree for one home-page tile: a single-row grid that stacks a
 * background image, an icon, a name label and a notification badge in the same cell. Sizes, icon,
 * name and count are bound to the tile's binding context, while the background image, colors and
 * text style come from dynamic resources. A name scope on the grid lets the "Selected" visual
 * state reach the title label by name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalveTo {
	public partial class HomePageTiles : ContentPage {
		/// <summary>
		/// Each call builds a new grid with its own controls and name scope.
		/// </summary>
		private static object LoadDataTemplate() {
			var tileGrid = new Grid
			{
				Padding = new Thickness(20, 0, 0, 20),
				RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = GridLength.Auto } }
			};
			// The "Selected" setter with TargetName "Title" finds the label through this scope, so
			// the label must be registered here.
			INameScope nameScope = new NameScope();
			NameScope.SetNameScope(tileGrid, nameScope);

			// OneTime means the width is read once from the binding context and is not updated
			// later.
			tileGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("TileBgWidthSize", BindingMode.OneTime));

			var title = new Label();
			nameScope.RegisterName("Title", title);
			if (title.StyleId == null)
				title.StyleId = "Title";

			// "Normal" has no setters, so leaving "Selected" puts the grid background back to its
			// own value.
			var commonStates = new VisualStateGroup { Name = "CommonStates" };
			commonStates.States.Add(new VisualState { Name = "Normal" });
			var selectedState = new VisualState { Name = "Selected" };
			selectedState.Setters.Add(new Setter
			{
				Property = VisualElement.BackgroundColorProperty,
				Value = new DynamicResource("PageBackgroundColorPrimary")
			});
			selectedState.Setters.Add(new Setter
			{
				TargetName = "Title",
				Property = Label.FontAttributesProperty,
				Value = FontAttributes.Bold
			});
			commonStates.States.Add(selectedState);
			VisualStateManager.GetVisualStateGroups(tileGrid).Add(commonStates);

			// All children sit in row 0 and are drawn in the order they are added, so the
			// background lies beneath the icon, the title and the badge.
			var background = new Image { HorizontalOptions = LayoutOptions.FillAndExpand };
			Grid.SetColumn(background, 0);
			Grid.SetRow(background, 0);
			background.SetDynamicResource(Image.SourceProperty, "TileBgImage");
			tileGrid.Children.Add(background);

			var icon = new Image
			{
				Margin = new Thickness(0, 10, 0, 10),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			Grid.SetRow(icon, 0);
			icon.SetBinding(VisualElement.WidthRequestProperty, "TileIconSize");
			icon.SetBinding(VisualElement.HeightRequestProperty, "TileIconSize");
			icon.SetBinding(Image.SourceProperty, "groupIcon");
			tileGrid.Children.Add(icon);

			Grid.SetRow(title, 0);
			title.LineBreakMode = LineBreakMode.TailTruncation;
			title.Margin = new Thickness(5, 0, 5, 7);
			title.SetBinding(Label.FontSizeProperty, "TileNameSize");
			title.SetDynamicResource(VisualElement.StyleProperty, "TilesTextColor");
			title.FontAttributes = FontAttributes.Bold;
			title.HorizontalOptions = LayoutOptions.CenterAndExpand;
			title.HorizontalTextAlignment = TextAlignment.Center;
			title.SetBinding(Label.TextProperty, "appName");
			title.VerticalOptions = LayoutOptions.End;
			tileGrid.Children.Add(title);

			// A 28 by 28 frame with corner radius 14, half its size, clipped to its bounds, draws
			// as a circle.
			var badge = new Frame
			{
				WidthRequest = 28,
				HeightRequest = 28,
				CornerRadius = 14,
				HasShadow = false
			};
			badge.SetBinding(VisualElement.IsVisibleProperty, "ShowNotificationIcon");
			badge.SetDynamicResource(VisualElement.BackgroundColorProperty, "NotificationsColors");
			badge.Padding = new Thickness(0);
			Grid.SetRow(badge, 0);
			badge.VerticalOptions = LayoutOptions.Start;
			badge.HorizontalOptions = LayoutOptions.EndAndExpand;
			badge.IsClippedToBounds = true;

			var countLabel = new Label
			{
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 10
			};
			countLabel.SetBinding(Label.TextProperty, "count");
			// Bound to the same flag as the badge, so the count hides whenever the badge does.
			countLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowNotificationIcon");
			badge.Content = countLabel;
			tileGrid.Children.Add(badge);

			return tileGrid;
		}
	}
}
