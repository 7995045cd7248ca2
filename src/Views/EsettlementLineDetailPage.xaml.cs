namespace JalveTo.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class EsettlementLineDetailPage : ContentPage
    {
        private sealed partial class bcn
        {
            /// <summary>
            /// Builds one settlement-line card. Bindings without their own context resolve against
            /// the line item set by the list; DistTotal and Currency come from the page's context
            /// through the element named "root".
            /// </summary>
            internal object LoadDataTemplate()
            {
                var frame = new Frame();
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                // The template's own scope is new and empty, so "root" is normally found by
                // walking the enclosing scopes; a null result leaves the frame, total and currency
                // bound to nothing.
                object root = FindByName(nameScope, "root");

                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
                frame.HasShadow = false;
                frame.CornerRadius = 5f;
                // FrameWidth is read from the root object, because BindingContext is assigned
                // below and binds this property against it.
                frame.SetBinding(VisualElement.WidthRequestProperty, "FrameWidth");
                // Replacing the frame's context means children would inherit root too; the labels
                // below still bind to line fields, so the line item has to reach them through the
                // list item context, not through this frame.
                frame.BindingContext = root;
                frame.Padding = new Thickness(0d);
                frame.IsClippedToBounds = true;

                var grid = new Grid();
                // Nine auto rows: row 0 holds the counter, rows 1 to 8 hold the caption and value
                // pairs.
                for (int row = 0; row < 9; row++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // Star widths 50:30:20 split the card in halves for captions, while values span
                // the last two columns, together 50%.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

                var lineCounter = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    Margin = new Thickness(0d, 10d, 10d, 0d)
                };
                lineCounter.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormalGray");
                Grid.SetRow(lineCounter, 0);
                // The counter sits only in the narrow right column, about 20% of the width, so
                // long totals may wrap.
                Grid.SetColumn(lineCounter, 2);
                var lineCounterText = new FormattedString();
                var lineNumberSpan = new Span();
                lineNumberSpan.SetBinding(Span.TextProperty, "DISTRIB_LINE_NUM");
                lineCounterText.Spans.Add(lineNumberSpan);
                lineCounterText.Spans.Add(new Span { Text = "/" });
                var lineTotalSpan = new Span();
                // The path starts with BindingContext because the source is the root element
                // itself, not its context; DistTotal must live on the page's context.
                lineTotalSpan.SetBinding(Span.TextProperty, "BindingContext.DistTotal");
                // Setting the span's context here overrides the inherited line item for the total
                // only; the line number span keeps the item.
                lineTotalSpan.BindingContext = root;
                lineCounterText.Spans.Add(lineTotalSpan);
                lineCounter.FormattedText = lineCounterText;
                grid.Children.Add(lineCounter);

                grid.Children.Add(CreateCaption("Project ID", 1, new Thickness(10d, 5d, 0d, 0d)));
                grid.Children.Add(CreateCaption("Account", 2, new Thickness(10d, 0d, 0d, 5d)));
                grid.Children.Add(CreateCaption("Foreign Amt", 3, new Thickness(10d, 0d, 0d, 5d)));
                grid.Children.Add(CreateCaption("Receiver ID", 4, new Thickness(10d, 0d, 0d, 5d)));
                grid.Children.Add(CreateCaption("BU Receiver", 5, new Thickness(10d, 0d, 0d, 5d)));
                grid.Children.Add(CreateCaption("PO ID", 6, new Thickness(10d, 0d, 0d, 5d)));
                grid.Children.Add(CreateCaption("Bus Unit PO", 7, new Thickness(10d, 0d, 0d, 5d)));
                grid.Children.Add(CreateCaption("Dist Line No.", 8, new Thickness(10d, 0d, 0d, 5d)));

                grid.Children.Add(CreateBoundValue("PROJECT_ID", 1, new Thickness(0d, 5d, 10d, 5d)));
                grid.Children.Add(CreateBoundValue("ACCOUNT", 2, new Thickness(0d, 0d, 10d, 5d)));

                var foreignAmount = CreateValue(3, new Thickness(0d, 0d, 10d, 5d));
                var foreignAmountText = new FormattedString();
                var currencySpan = new Span();
                // Currency is shared by every line, so it comes from root, while the amount comes
                // from the line.
                currencySpan.SetBinding(Span.TextProperty, "BindingContext.Currency");
                currencySpan.BindingContext = root;
                foreignAmountText.Spans.Add(currencySpan);
                foreignAmountText.Spans.Add(new Span { Text = " " });
                var amountSpan = new Span();
                amountSpan.SetBinding(Span.TextProperty, "FOREIGN_AMOUNT");
                foreignAmountText.Spans.Add(amountSpan);
                foreignAmount.FormattedText = foreignAmountText;
                grid.Children.Add(foreignAmount);

                grid.Children.Add(CreateBoundValue("RECEIVER_ID", 4, new Thickness(0d, 0d, 10d, 5d)));
                grid.Children.Add(CreateBoundValue("BUSINESS_UNIT_RECV", 5, new Thickness(0d, 0d, 10d, 5d)));
                grid.Children.Add(CreateBoundValue("PO_ID", 6, new Thickness(0d, 0d, 10d, 5d)));
                grid.Children.Add(CreateBoundValue("BUSINESS_UNIT_PO", 7, new Thickness(0d, 0d, 10d, 5d)));
                grid.Children.Add(CreateBoundValue("DISTRIB_LINE_NUM", 8, new Thickness(0d, 0d, 10d, 5d)));

                frame.Content = grid;
                return frame;
            }

            /// <summary>
            /// Looks in the template's scope first, then each scope of parentValues in order,
            /// returning the first match; elements without a scope are skipped.
            /// </summary>
            private object FindByName(INameScope scope, string name)
            {
                object found = scope.FindByName(name);
                if (found != null)
                {
                    return found;
                }
                foreach (object parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        INameScope parentScope = NameScope.GetNameScope(bindable);
                        found = parentScope?.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }

            private static Label CreateCaption(string text, int row, Thickness margin)
            {
                var label = new Label
                {
                    Text = text,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = margin
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                return label;
            }

            private static Label CreateValue(int row, Thickness margin)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = margin
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                // Values span columns 1 and 2, so they share the card width with the counter
                // column only in row 0.
                Grid.SetColumnSpan(label, 2);
                return label;
            }

            private static Label CreateBoundValue(string path, int row, Thickness margin)
            {
                var label = CreateValue(row, margin);
                label.SetBinding(Label.TextProperty, path);
                return label;
            }
        }
    }
}
