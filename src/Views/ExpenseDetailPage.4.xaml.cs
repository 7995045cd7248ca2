using System;
using System.ComponentModel;
using Rg.Plugins.Popup.Extensions;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Services;
using JalveTo.Views.Controls;
using JalveTo.Views.Popups;
using JalveTo.Views.ViewUtilities.Converter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    public partial class ExpenseDetailPage : ContentPage, IDestructible
    {
        private void InitializeComponent()
        {
            var stringToBooleanConverter = new StringToBooleanConverter();
            var exchangeAmountVisibilityConverter = new ExchangeAmountVisibilityConverter();

            NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var pageGrid = new Grid { RowSpacing = 7 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new CustomNavigationBar();
            navigationBar.SetValue(CustomNavigationBar.TitleProperty, "Expense Details");
            Grid.SetRow(navigationBar, 0);
            pageGrid.Children.Add(navigationBar);

            var contentGrid = new Grid { RowSpacing = 5 };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.Resources = new ResourceDictionary
            {
                { "stb", stringToBooleanConverter },
                { "etv", exchangeAmountVisibilityConverter }
            };

            var sectionsStack = new StackLayout();
            sectionsStack.SetDynamicResource(StyleProperty, "StackPageColor");
            Grid.SetRow(sectionsStack, 0);

            // General information
            var generalGrid = CreateSectionGrid(Constants.GeneralInformation, 4, true);

            pickerLocation = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                IsSearchEnabled = true,
                Type = FieldValueType.Location,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerLocation, Constants.ExpenseLocation, "Lookups.Locations", "ExpenseDetails.ExpenseLocation", "ExpenseLocation");
            AddToSection(generalGrid, pickerLocation, 1);

            Project = new PickerFieldValueGrid
            {
                IsSearchEnabled = true,
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(Project, Constants.Project, "Lookups.Projects", "ExpenseDetails.ExpenseProject", "ExpenseProject");
            Project.ItemSelected += Handle_ProjectSelected;
            AddToSection(generalGrid, Project, 2);

            ApproverIDEntry = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                Type = FieldValueType.Approver,
                Margin = new Thickness(5, 0, 10, 10)
            };
            ApproverIDEntry.SetBinding(IsEnabledProperty, new Binding("Value", converter: stringToBooleanConverter, source: Project));
            BindPickerField(ApproverIDEntry, Constants.ApproverID, "Lookups.ApproverIDs", "ExpenseDetails.ExpenseApproverID", "ExpenseApproverID");
            AddToSection(generalGrid, ApproverIDEntry, 3);

            sectionsStack.Children.Add(CreateSectionFrame(0, new Thickness(10, 5, 10, 0), generalGrid));

            // Expense details
            var detailsGrid = CreateSectionGrid(Constants.ExpenseDetails, 4);

            datePicker = new DateFieldValueGrid
            {
                IsFieldRequired = true,
                Type = FieldValueType.DateTime,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindField(datePicker, Constants.Date, "ExpenseDetails.Date", "Date");
            AddToSection(detailsGrid, datePicker, 1);

            pickerExpensType = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                IsSearchEnabled = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerExpensType, Constants.ExpenseType, "Lookups.ExpenseTypes", "ExpenseDetails.ExpenseType", "ExpenseType");
            AddToSection(detailsGrid, pickerExpensType, 2);

            entryDescription = new EntryFieldValueGrid
            {
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 10)
            };
            BindField(entryDescription, Constants.Description, "ExpenseDetails.ExpenseDescription", "ExpenseDescription");
            AddToSection(detailsGrid, entryDescription, 3);

            sectionsStack.Children.Add(CreateSectionFrame(1, new Thickness(10, 5, 10, 0), detailsGrid));

            // Payment details
            var paymentGrid = CreateSectionGrid(Constants.PaymentDetails, 10);

            pickerPayment = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerPayment, Constants.Payment, "Lookups.PaymentMethods", "ExpenseDetails.Payment", "Payment");
            AddToSection(paymentGrid, pickerPayment, 1);

            pickerCurrency = new CurrencyFieldValueGrid
            {
                IsFieldRequired = true,
                IsSearchEnabled = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerCurrency, Constants.Amount, "Lookups.Currencies", "ExpenseDetails.Amount", "Amount");
            pickerCurrency.SetBinding(CurrencyFieldValueGrid.CurrencyProperty, new Binding("ExpenseDetails.Currency", BindingMode.TwoWay));
            pickerCurrency.ItemSelected += Handle_CurrencySelected;
            AddToSection(paymentGrid, pickerCurrency, 2);

            ExchangeRate = new EntryFieldValueGrid
            {
                IsFieldRequired = false,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindField(ExchangeRate, Constants.ExchangeRate, "ExpenseDetails.ExchangeRate", "ExchangeRate");
            ExchangeRate.SetBinding(IsVisibleProperty, new Binding("ExpenseDetails.Currency", converter: exchangeAmountVisibilityConverter));
            AddToSection(paymentGrid, ExchangeRate, 3);

            ExchangeAmount = new Grid
            {
                ColumnSpacing = 10,
                Padding = new Thickness(0, 25, 0, 10),
                Margin = new Thickness(5, 0, 10, 0)
            };
            ExchangeAmount.SetBinding(IsVisibleProperty, new Binding("ExpenseDetails.Currency", converter: exchangeAmountVisibilityConverter));
            ExchangeAmount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ExchangeAmount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var exchangeAmountCaption = new Label { Text = "Exchange Amount:" };
            exchangeAmountCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            Grid.SetColumn(exchangeAmountCaption, 0);
            ExchangeAmount.Children.Add(exchangeAmountCaption);

            var exchangeAmountValue = new Label
            {
                FontSize = Fonts.FontSize_Options,
                FontFamily = Fonts.DefaultFontFamily
            };
            exchangeAmountValue.SetBinding(Label.TextProperty, "ExpenseDetails.ExchangeAmountWithType");
            exchangeAmountValue.SetDynamicResource(Label.TextColorProperty, "ListFrameSideColor");
            Grid.SetColumn(exchangeAmountValue, 1);
            ExchangeAmount.Children.Add(exchangeAmountValue);

            AddToSection(paymentGrid, ExchangeAmount, 4);

            pickerInvoice = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerInvoice, Constants.InvoiceToClient, "Lookups.InvoiceToClients", "ExpenseDetails.InvoiceToClient", "InvoiceToClient");
            AddToSection(paymentGrid, pickerInvoice, 5);

            var attachmentsLabel = new Label
            {
                Text = "Attachments",
                Margin = new Thickness(10, 15, 0, 5)
            };
            attachmentsLabel.SetDynamicResource(StyleProperty, "LableWhiteColor");
            AddToSection(paymentGrid, attachmentsLabel, 6);

            var attachmentsHint = new Label
            {
                Text = "* Please keep copies of your attachments till your expense is paid",
                Margin = new Thickness(10, 5)
            };
            attachmentsHint.SetDynamicResource(Label.TextColorProperty, "LableTextBitterSweetColor");
            AddToSection(paymentGrid, attachmentsHint, 7);

            AttachmentsView = new CurvedLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            var attachmentsScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = AttachmentsView
            };
            AddToSection(paymentGrid, attachmentsScroll, 8);

            var addAttachmentTap = new TapGestureRecognizer();
            addAttachmentTap.Tapped += OnAddAttachment_Tapped;

            var addAttachmentTile = new Grid
            {
                HeightRequest = 120,
                WidthRequest = 100,
                Margin = new Thickness(5),
                BackgroundColor = Colors.AttachmentGridBackgrounColor
            };
            addAttachmentTile.GestureRecognizers.Add(addAttachmentTap);
            addAttachmentTile.Children.Add(new Image
            {
                Source = "add_icon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });

            AttachMentsContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            AttachMentsContainer.Children.Add(addAttachmentTile);

            var attachmentsContainerScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 10),
                Content = AttachMentsContainer
            };
            AddToSection(paymentGrid, attachmentsContainerScroll, 9);

            sectionsStack.Children.Add(CreateSectionFrame(2, new Thickness(10, 5, 10, 5), paymentGrid));

            var saveButton = new Button
            {
                Margin = new Thickness(10, 15, 10, 10),
                Text = Constants.Save
            };
            saveButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            saveButton.Clicked += Handle_SaveClicked;
            saveButton.SetBinding(IsVisibleProperty, "IsEditMode");
            sectionsStack.Children.Add(saveButton);

            contentGrid.Children.Add(sectionsStack);

            var pageScroll = new ScrollView { Content = contentGrid };
            Grid.SetRow(pageScroll, 1);
            pageGrid.Children.Add(pageScroll);

            var rootGrid = new Grid();
            rootGrid.Children.Add(pageGrid);

            // Scan option picker overlay
            ImagePickerView = new Grid { IsVisible = false };
            var imagePickerBackground = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            imagePickerBackground.SetDynamicResource(BackgroundColorProperty, "TransperantBackgroundColor_Black");
            ImagePickerView.Children.Add(imagePickerBackground);

            ImageSelector = new ScanOptionSelector
            {
                IsManualOptionEnabled = false,
                VerticalOptions = LayoutOptions.Center
            };
            ImageSelector.ScanOptionSelected += OnImageSelected;
            ImageSelector.Cancelled += OnImagePickCancelled;
            ImagePickerView.Children.Add(ImageSelector);
            rootGrid.Children.Add(ImagePickerView);

            // Scan option picker overlay for iOS
            ImagePickerViewIOS = new Grid { IsVisible = false };
            var imagePickerBackgroundIOS = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            imagePickerBackgroundIOS.SetDynamicResource(BackgroundColorProperty, "TransperantBackgroundColor_Black");
            ImagePickerViewIOS.Children.Add(imagePickerBackgroundIOS);

            ImageSelectorIOS = new ScanOptionIOS { VerticalOptions = LayoutOptions.Center };
            ImageSelectorIOS.ScanOptionSelected += OnImageSelected2;
            ImageSelectorIOS.Cancelled += OnImagePickCancelled2;
            ImagePickerViewIOS.Children.Add(ImageSelectorIOS);
            rootGrid.Children.Add(ImagePickerViewIOS);

            var activityIndicator = new OverlayActivityIndicator
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activityIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            activityIndicator.SetBinding(IsVisibleProperty, "OperationInProgress");
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            rootGrid.Children.Add(activityIndicator);

            Content = rootGrid;
        }

        private static Frame CreateSectionFrame(int row, Thickness margin, View content)
        {
            var frame = new Frame
            {
                Margin = margin,
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5,
                IsClippedToBounds = true,
                Content = content
            };
            frame.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(frame, row);
            return frame;
        }

        /// <summary>
        /// rowCount must cover the header in row 0 plus every row a field is added to, because the
        /// line spans all rowCount rows. The payment section uses 10 for rows 0 to 9.
        /// </summary>
        private static Grid CreateSectionGrid(string title, int rowCount, bool alignLineToStart = false)
        {
            var grid = new Grid();
            for (var i = 0; i < rowCount; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            // Star widths are proportional, so the marker line column gets 0.5 of every 100 units
            // of width and the content column gets the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(99.5, GridUnitType.Star) });

            var line = new BoxView();
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            if (alignLineToStart)
            {
                // With Start alignment the line keeps its own width instead of filling the narrow
                // column.
                line.HorizontalOptions = LayoutOptions.Start;
            }
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, rowCount);
            grid.Children.Add(line);

            var header = new Label
            {
                Text = title,
                Margin = new Thickness(5, 10, 0, 0)
            };
            header.SetDynamicResource(StyleProperty, "LableWhiteColor");
            Grid.SetRow(header, 0);
            Grid.SetColumn(header, 1);
            grid.Children.Add(header);

            return grid;
        }

        /// <summary>
        /// Column 1 keeps section content clear of the marker line in column 0.
        /// </summary>
        private static void AddToSection(Grid section, View view, int row)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, 1);
            section.Children.Add(view);
        }

        private static void BindField(BindableObject field, string title, string valuePath, string validationKey)
        {
            field.SetValue(FieldValueGrid.TitleProperty, title);
            field.SetBinding(FieldValueGrid.ValueProperty, new Binding(valuePath, BindingMode.TwoWay));
            // This is a one-way binding, so fields turn read-only or editable whenever IsEditMode
            // changes.
            field.SetBinding(FieldValueGrid.IsEditableProperty, new Binding("IsEditMode"));
            // Indexer path, so validationKey must match the key the validation helper reports
            // errors under. A mismatched key leaves the field never flagged.
            field.SetBinding(FieldValueGrid.HasErrorsProperty, new Binding("ValidationHelper[" + validationKey + "]"));
        }

        /// <summary>
        /// Lookup items are bound from a separate path and are not written back to.
        /// </summary>
        private static void BindPickerField(BindableObject picker, string title, string lookupPath, string valuePath, string validationKey)
        {
            picker.SetBinding(PickerFieldValueGrid.LookupItemsProperty, new Binding(lookupPath));
            BindField(picker, title, valuePath, validationKey);
        }
    }
}
