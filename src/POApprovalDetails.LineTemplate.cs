/*
 * Builds, in code, one card that shows a single purchase-order line: a frame with no shadow and
 * rounded corners, holding a six-row grid. The top row shows the line number over a total such as
 * "3/7". The five rows below pair a fixed caption on the left with a bound value on the right.
 * Every view is created fresh on each call to LoadDataTemplate, and the value labels only show
 * data once a binding context with the bound property names reaches them.
 */
using Xamarin.Forms;

namespace JalveTo
{
	public partial class POApprovalDetails : ContentPage
	{
		private object LoadDataTemplate()
		{
			// The frame is the card's outer view and the one returned. It gets its content only in
			// the last step, after the grid is filled.
			var frm = new Frame();
			// This local grid named root is separate from the page element that FindByName("root")
			// looks up below. Renaming either one does not affect the other.
			var root = new Grid();
			var lblPOLineInRow = new Label();
			// The formatted string joins three spans into one label: the bound line number, a
			// literal slash and the bound count.
			var fsPOLine = new FormattedString();
			var spn = new Span();
			var spn1 = new Span();
			var spn2 = new Span();
			var lblTitleCurrency = new Label();
			var lblTitleQty = new Label();
			var lblTitleUOM = new Label();
			var lblTitleMerchAmt = new Label();
			var lblTitleDistLineNbr = new Label();
			var lblCurrency = new Label();
			var lblQuantity = new Label();
			var lblUOM = new Label();
			var lblMerchAmt = new Label();
			var lblDistLineNbr = new Label();

			// A dynamic resource is looked up by key in the resource dictionaries and re-applied
			// if that resource changes. If the key is missing, the property keeps its default.
			frm.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
			frm.SetValue (Frame.HasShadowProperty, false);
			frm.SetValue (Frame.CornerRadiusProperty, 5f);
			// The width follows a FrameWidth property, resolved against whatever binding context
			// the frame ends up with.
			frm.SetBinding (VisualElement.WidthRequestProperty, "FrameWidth");
			// Sets the frame's binding context to the page element named root.
			frm.SetValue (BindableObject.BindingContextProperty, this.FindByName<object>("root"));
			frm.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (0d));
			// Six Auto rows: row 0 is the line-number header, and rows 1 to 5 each hold one
			// caption-and-value pair. Adding a field means adding a row here and shifting the
			// Grid.Row values below.
			root.SetValue (Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter ().ConvertFromInvariantString ("Auto,Auto,Auto,Auto,Auto,Auto"));
			// Star widths split the width 50:30:20, so a 300-unit card gives columns of 150, 90
			// and 60. Captions sit in the first column, and values span the other two.
			root.SetValue (Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter ().ConvertFromInvariantString ("50*,30*,20*"));

			lblPOLineInRow.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormalGray");
			// The header sits only in column 2, the narrowest, and is pushed to its right edge.
			// Longer text there has only a fifth of the width.
			lblPOLineInRow.SetValue (Grid.RowProperty, 0);
			lblPOLineInRow.SetValue (Grid.ColumnProperty, 2);
			lblPOLineInRow.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			lblPOLineInRow.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblPOLineInRow.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("End"));
			lblPOLineInRow.SetValue (View.MarginProperty, new Thickness (0d, 10d, 10d, 0d));
			spn.SetBinding (Span.TextProperty, "LINE_NBR");
			fsPOLine.Spans.Add (spn);
			spn1.SetValue (Span.TextProperty, "/");
			fsPOLine.Spans.Add (spn1);
			// This path reads listcount from the BindingContext of the element this span is bound
			// to, not from the row's own data.
			spn2.SetBinding (Span.TextProperty, "BindingContext.listcount");
			// Giving this span its own binding context lets the count come from the page element
			// named root while the first span reads LINE_NBR. For example, LINE_NBR 3 with
			// listcount 7 reads "3/7".
			spn2.SetValue (BindableObject.BindingContextProperty, this.FindByName<object>("root"));
			fsPOLine.Spans.Add (spn2);
			// The spans are added in order, which fixes the "number/count" text order.
			lblPOLineInRow.SetValue (Label.FormattedTextProperty, fsPOLine);
			root.Children.Add (lblPOLineInRow);

			// Caption labels have fixed text and are not bound. They keep a 10-unit left margin
			// and a 5-unit bottom margin to line up with the values in the same row.
			lblTitleCurrency.SetValue (Label.TextProperty, "Currency");
			lblTitleCurrency.SetValue (Grid.RowProperty, 1);
			lblTitleCurrency.SetValue (Grid.ColumnProperty, 0);
			lblTitleCurrency.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
			lblTitleCurrency.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblTitleCurrency.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblTitleCurrency.SetValue (View.MarginProperty, new Thickness (10d, 0d, 0d, 5d));
			root.Children.Add (lblTitleCurrency);

			lblTitleQty.SetValue (Label.TextProperty, "Quantity");
			lblTitleQty.SetValue (Grid.RowProperty, 2);
			lblTitleQty.SetValue (Grid.ColumnProperty, 0);
			lblTitleQty.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
			lblTitleQty.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblTitleQty.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblTitleQty.SetValue (View.MarginProperty, new Thickness (10d, 0d, 0d, 5d));
			root.Children.Add (lblTitleQty);

			lblTitleUOM.SetValue (Label.TextProperty, "Unit of Measure");
			lblTitleUOM.SetValue (Grid.RowProperty, 3);
			lblTitleUOM.SetValue (Grid.ColumnProperty, 0);
			lblTitleUOM.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
			lblTitleUOM.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblTitleUOM.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblTitleUOM.SetValue (View.MarginProperty, new Thickness (10d, 0d, 0d, 5d));
			root.Children.Add (lblTitleUOM);

			lblTitleMerchAmt.SetValue (Label.TextProperty, "Merchandise Amount");
			lblTitleMerchAmt.SetValue (Grid.RowProperty, 4);
			lblTitleMerchAmt.SetValue (Grid.ColumnProperty, 0);
			lblTitleMerchAmt.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
			lblTitleMerchAmt.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblTitleMerchAmt.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblTitleMerchAmt.SetValue (View.MarginProperty, new Thickness (10d, 0d, 0d, 5d));
			root.Children.Add (lblTitleMerchAmt);

			lblTitleDistLineNbr.SetValue (Label.TextProperty, "Dist Line No.");
			lblTitleDistLineNbr.SetValue (Grid.RowProperty, 5);
			lblTitleDistLineNbr.SetValue (Grid.ColumnProperty, 0);
			lblTitleDistLineNbr.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblTitleDistLineNbr.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
			lblTitleDistLineNbr.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblTitleDistLineNbr.SetValue (View.MarginProperty, new Thickness (10d, 0d, 0d, 5d));
			root.Children.Add (lblTitleDistLineNbr);

			// Value labels bind to the row's data fields. They span columns 1 and 2 and align
			// their text to the end, so numbers line up on the right with a 10-unit right margin.
			lblCurrency.SetBinding (Label.TextProperty, "CURRENCY_CD1");
			lblCurrency.SetValue (Grid.RowProperty, 1);
			lblCurrency.SetValue (Grid.ColumnProperty, 1);
			lblCurrency.SetValue (Grid.ColumnSpanProperty, 2);
			lblCurrency.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblCurrency.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			lblCurrency.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("End"));
			lblCurrency.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			// Only the first value label has a 5-unit top margin. This adds space below the header
			// row.
			lblCurrency.SetValue (View.MarginProperty, new Thickness (0d, 5d, 10d, 5d));
			root.Children.Add (lblCurrency);

			lblQuantity.SetBinding (Label.TextProperty, "QTY_PO");
			lblQuantity.SetValue (Grid.RowProperty, 2);
			lblQuantity.SetValue (Grid.ColumnProperty, 1);
			lblQuantity.SetValue (Grid.ColumnSpanProperty, 2);
			lblQuantity.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblQuantity.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			lblQuantity.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("End"));
			lblQuantity.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblQuantity.SetValue (View.MarginProperty, new Thickness (0d, 0d, 10d, 5d));
			root.Children.Add (lblQuantity);

			lblUOM.SetBinding (Label.TextProperty, "UNIT_OF_MEASURE");
			lblUOM.SetValue (Grid.RowProperty, 3);
			lblUOM.SetValue (Grid.ColumnProperty, 1);
			lblUOM.SetValue (Grid.ColumnSpanProperty, 2);
			lblUOM.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			lblUOM.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblUOM.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("End"));
			lblUOM.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblUOM.SetValue (View.MarginProperty, new Thickness (0d, 0d, 10d, 5d));
			root.Children.Add (lblUOM);

			lblMerchAmt.SetBinding (Label.TextProperty, "MERCH_AMT_PO_BSE");
			lblMerchAmt.SetValue (Grid.RowProperty, 4);
			lblMerchAmt.SetValue (Grid.ColumnProperty, 1);
			lblMerchAmt.SetValue (Grid.ColumnSpanProperty, 2);
			lblMerchAmt.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblMerchAmt.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			lblMerchAmt.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("End"));
			lblMerchAmt.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblMerchAmt.SetValue (View.MarginProperty, new Thickness (0d, 0d, 10d, 5d));
			root.Children.Add (lblMerchAmt);

			// This binds to LINE_NBR, the same field used by the header's first span, so both show
			// the same value.
			lblDistLineNbr.SetBinding (Label.TextProperty, "LINE_NBR");
			lblDistLineNbr.SetValue (Grid.RowProperty, 5);
			lblDistLineNbr.SetValue (Grid.ColumnProperty, 1);
			lblDistLineNbr.SetValue (Grid.ColumnSpanProperty, 2);
			lblDistLineNbr.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
			lblDistLineNbr.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			lblDistLineNbr.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("End"));
			lblDistLineNbr.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			lblDistLineNbr.SetValue (View.MarginProperty, new Thickness (0d, 0d, 10d, 5d));
			root.Children.Add (lblDistLineNbr);

			// Setting the grid as the frame's content attaches the whole tree in one step, and the
			// frame is returned as the item view.
			frm.SetValue (ContentView.ContentProperty, root);
			return frm;
		}
	}
}
