/*
 * Builds one list cell for a purchase request line as a grid with two rows and two columns: the
 * description and amount share the top row, and the quantity and unit sit below. The line's own
 * fields bind through the binding context the cell inherits. The currency label instead binds to
 * an element named "root" found on the last entry of parentValues.
 */
using Xamarin.Forms;

namespace JalveTo
{
	public partial class PurchaseRequestDetailPage : ContentPage
	{
		private sealed partial class LineTemplate
		{
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();

				var grid = new Grid
				{
					Padding = new Thickness(7, 3, 10, 2)
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The star widths split the width left after padding and spacing in a 3:2 ratio,
				// which gives the description column 60 percent and the amount column 40 percent.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

				var descriptionLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Start
				};
				Grid.SetRow(descriptionLabel, 0);
				Grid.SetColumn(descriptionLabel, 0);
				descriptionLabel.SetBinding(Label.TextProperty, "DESCR");
				// Because the style is a dynamic resource, a later change to "Label_Normal"
				// restyles cells that already exist.
				descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				grid.Children.Add(descriptionLabel);

				var amountStack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 5,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(amountStack, 0);
				Grid.SetColumn(amountStack, 1);

				var currencyLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.End
				};
				currencyLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				// The path starts at BindingContext because its source is the named element
				// itself, not that element's data, so every line shows the request-level currency
				// code.
				currencyLabel.SetBinding(Label.TextProperty, "BindingContext.PRRequests.CURRENCY_CD");
				// If parentValues is empty or its last entry is not an Element, page is null,
				// FindByName is not called and the label's context is set to null.
				var page = parentValues.Length == 0 ? null : parentValues[parentValues.Length - 1] as Element;
				currencyLabel.BindingContext = page?.FindByName<object>("root");
				amountStack.Children.Add(currencyLabel);

				var amountLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.End
				};
				amountLabel.SetBinding(Label.TextProperty, "MERCHANDISE_AMT");
				amountLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				amountStack.Children.Add(amountLabel);
				grid.Children.Add(amountStack);

				var quantityStack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 5,
					HorizontalOptions = LayoutOptions.Start
				};
				Grid.SetRow(quantityStack, 1);
				Grid.SetColumn(quantityStack, 0);

				var quantityLabel = new Label();
				quantityLabel.SetBinding(Label.TextProperty, "QTY_REQ");
				quantityLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				quantityStack.Children.Add(quantityLabel);

				var unitLabel = new Label();
				unitLabel.SetBinding(Label.TextProperty, "UNIT_OF_MEASURE");
				unitLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				quantityStack.Children.Add(unitLabel);
				grid.Children.Add(quantityStack);

				cell.View = grid;
				return cell;
			}
		}
	}
}
