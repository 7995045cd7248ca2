/*
 * Shows one voucher line of an e-settlement invoice, picked by index from the invoice response.
 * The constructor fills fixed captions and formatted values into named labels, then gives the
 * line's distribution items to a bindable layout. DistributionItemTemplateLoader builds each
 * distribution item in code as a frame holding a nine-row, three-column grid. Most cells bind to
 * the item's own fields. The "n/total" counter and the currency prefix instead bind through the
 * object found under the name "root". They read DistTotal and Currency, which the constructor sets
 * before making the page its own BindingContext.
 */
namespace JalveTo.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class EsettlementLineDetailPage : ContentPage
    {
        private EsettlementLineDetailPage root;
        private Views.Controls.CustomNavigationBar NavbarControl;
        private Frame ClaimView;
        private Label LblVendorName;
        private Label VendorName;
        private Label LblVendorID;
        private Label VendorID;
        private Label LblInvoiceDate;
        private Label InvoiceDate;
        private Label LblVoucherID;
        private Label VoucherID;
        private Label LblLineNumber;
        private Label VOUCHER_LINE_NUM;
        private Label LblUnitPrice;
        private Label UNIT_PRICE;
        private Label LblQuantity;
        private Label QTY_VCHR;
        private Label LblMerchandiseAmount;
        private Label MERCHANDISE_AMT;
        private Label LblMerchandiseBSE;
        private Label MERCH_AMT_BSE;
        private Frame LineView;
        private StackLayout StkDistItems;
        private ActivityIndicator ImageSpinner;

        /// <summary>
        /// The number of distribution items of the line, shown on each item as "n/total".
        /// </summary>
        public int DistTotal { get; }

        /// <summary>
        /// The invoice currency, shown before each item's foreign amount.
        /// </summary>
        public string Currency { get; }

        /// <summary>
        /// True when the device is offline, which shows the no-network notice (as BaseViewModel's).
        /// </summary>
        public bool NoInternet { get; } = !DependencyService.Get<Services.IDeviceState>().isNetworkReachable(false);

        /// <summary>
        /// One voucher line of an e-settlement invoice (index in the invoice's lines) and its
        /// distribution items.
        /// </summary>
        public EsettlementLineDetailPage(Models.InvoiceDetail invoiceDetail, int index)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            var invoice = invoiceDetail.GetPendingInvoiceDetailsResponse;
            // Throws if index is outside the invoice's line list; nothing here checks it.
            var line = invoice.OBLELIN_EM_LNDET_VW[index];
            Currency = invoice.TXN_CURRENCY_CD;
            // A missing distribution list counts as zero, so the "/total" part of each counter
            // never fails on null.
            DistTotal = line.OBLELIN_EM_DSDET_VW?.Count ?? 0;
            // Makes the page its own binding context, so a path such as "BindingContext.DistTotal"
            // evaluated on the page reaches the properties set just above.
            BindingContext = this;

            LblVendorName.Text = "Vendor Name";
            VendorName.Text = invoice.NAME1;
            LblVendorID.Text = "Vendor ID";
            VendorID.Text = invoice.VENDOR_ID;
            LblInvoiceDate.Text = "Invoice Date";
            // A parseable date is shown as day/month/year with literal slashes, because the quoted
            // '/' ignores the culture's date separator. An unparseable or null string is shown
            // exactly as received.
            InvoiceDate.Text = System.DateTime.TryParse(invoice.INVOICE_DT, out var invoiceDate) ? invoiceDate.ToString("dd'/'MM'/'yyyy") : invoice.INVOICE_DT;
            LblVoucherID.Text = "Voucher ID";
            // Joins business unit and voucher with "/", e.g. unit "US01" and voucher "123" give
            // "US01/123".
            VoucherID.Text = invoice.BUSINESS_UNIT + "/" + invoice.VOUCHER_ID;
            LblLineNumber.Text = "Voucher Line No.";
            VOUCHER_LINE_NUM.Text = line.VOUCHER_LINE_NUM.ToString();
            LblUnitPrice.Text = "Unit Price";
            // The base currency is prefixed to each amount on this line, while distribution items
            // use the invoice's transaction currency instead.
            UNIT_PRICE.Text = line.BASE_CURRENCY + " " + line.UNIT_PRICE;
            LblQuantity.Text = "Quantity";
            QTY_VCHR.Text = line.QTY_VCHR;
            LblMerchandiseAmount.Text = "Merchandise Amt";
            MERCHANDISE_AMT.Text = line.BASE_CURRENCY + " " + line.MERCHANDISE_AMT;
            LblMerchandiseBSE.Text = "Merch. Amt BSE";
            MERCH_AMT_BSE.Text = line.BASE_CURRENCY + " " + line.MERCH_AMT_BSE;
            // Each element of the distribution list becomes one item in StkDistItems; a null list
            // leaves it with no items.
            BindableLayout.SetItemsSource(StkDistItems, line.OBLELIN_EM_DSDET_VW);
        }

        private sealed partial class DistributionItemTemplateLoader
        {
            /// <summary>
            /// Objects whose name scopes are searched, in order, when the template's own scope
            /// lacks a name.
            /// </summary>
            internal object[] parentValues;
            internal EsettlementLineDetailPage root;

            internal object LoadDataTemplate()
            {
                var frame = new Frame();
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                // The scope was created empty just above, so this lookup always falls through to
                // the scopes of parentValues.
                object root = FindByName(nameScope, "root");

                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
                frame.HasShadow = false;
                frame.CornerRadius = 5f;
                frame.SetBinding(VisualElement.WidthRequestProperty, "FrameWidth");
                frame.BindingContext = root;
                frame.Padding = new Thickness(0d);
                frame.IsClippedToBounds = true;

                var grid = new Grid();
                // Row 0 holds the "n/total" counter; rows 1 to 8 each hold one caption and its
                // value.
                for (int row = 0; row < 9; row++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // With star widths 50/30/20, captions take half the width, values span the other
                // half, and the counter sits in the last fifth of row 0.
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
                Grid.SetColumn(lineCounter, 2);
                var lineCounterText = new FormattedString();
                var lineNumberSpan = new Span();
                lineNumberSpan.SetBinding(Span.TextProperty, "DISTRIB_LINE_NUM");
                lineCounterText.Spans.Add(lineNumberSpan);
                lineCounterText.Spans.Add(new Span { Text = "/" });
                var lineTotalSpan = new Span();
                // Combined with the item's own line number, a DISTRIB_LINE_NUM of 2 and a
                // DistTotal of 5 read "2/5".
                lineTotalSpan.SetBinding(Span.TextProperty, "BindingContext.DistTotal");
                // The explicit context keeps this span bound to root, so the item given to the
                // rest of the card does not replace it.
                lineTotalSpan.BindingContext = root;
                lineCounterText.Spans.Add(lineTotalSpan);
                lineCounter.FormattedText = lineCounterText;
                grid.Children.Add(lineCounter);

                // Only the first caption gets a top margin of 5, spacing it from the counter row;
                // later rows use a bottom margin of 5.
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

                // Built with CreateValue, not CreateBoundValue, because its text mixes the invoice
                // currency from root with the item's amount, e.g. "EUR 100.00".
                var foreignAmount = CreateValue(3, new Thickness(0d, 0d, 10d, 5d));
                var foreignAmountText = new FormattedString();
                var currencySpan = new Span();
                currencySpan.SetBinding(Span.TextProperty, "BindingContext.Currency");
                // Same reason as the counter's total span: the currency belongs to the page, not
                // to the distribution item.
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

                // The finished frame is what the layout receives for one distribution item.
                frame.Content = grid;
                return frame;
            }

            /// <summary>
            /// Returns the first match: the given scope first, then each parent that is a
            /// BindableObject and has a scope, in array order. Returns null if none has the name.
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
                    // Parents that are not bindable objects, or that have no scope attached, are
                    // skipped.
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

            /// <summary>
            /// Captions go in column 0, left-aligned, with fixed text and the normal card label
            /// style.
            /// </summary>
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

            /// <summary>
            /// Value cells span columns 1 and 2 and are right-aligned, so long values can use the
            /// whole right half of the row. No text is set here; callers add a binding or formatted
            /// text.
            /// </summary>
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
                Grid.SetColumnSpan(label, 2);
                return label;
            }

            /// <summary>
            /// The path is resolved against the label's inherited binding context, which is the
            /// distribution item once the layout assigns it.
            /// </summary>
            private static Label CreateBoundValue(string path, int row, Thickness margin)
            {
                var label = CreateValue(row, margin);
                label.SetBinding(Label.TextProperty, path);
                return label;
            }
        }
    }
}
