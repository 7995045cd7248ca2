/*
 * Shows the current account's comp-off request history and lets the user open a request or cancel
 * or retract it. The constructor creates the view model, binds the page to it, fills it from
 * App.currentAccount and sets the title. Each row built by the item template sends taps to
 * ListView_Tapped, which opens the details page. Its swipe action, shown only for pending rows,
 * goes to Delete_Invoked. That handler confirms with the user, asks the view model to delete, and
 * on success removes the request from both view-model collections and shows a notice worded by the
 * request's status. The handlers share the view model's loaderStatus and its
 * TapGesture_IsTimeMarking flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.Helpers.Common;
using Plugin.SecureStorage;
using JalveTo.Models.CommonModels;
using JalveTo.ViewModels.CompOffViewModels;

namespace JalveTo.Views.TimeSheetCompOff
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimeSheetCompOffHistoryPage : ContentPage
	{
		/// <summary>
		/// Created once in the constructor and used as the binding context. Every handler below
		/// reads or changes its collections, loader status and tap flag.
		/// </summary>
		TimeSheetCompOffHistoryViewModel ViewModel { get; set; }
		/// <summary>
		/// App.currentAccount is read twice here, so it must be set before the page is built. The
		/// title joins EmplId, a dash and the selected menu's viewTitle, read after PopulateData
		/// has run.
		/// </summary>
		public TimeSheetCompOffHistoryPage ()
		{
			InitializeComponent ();

            ViewModel = new TimeSheetCompOffHistoryViewModel();

            this.BindingContext = ViewModel;

            ViewModel.PopulateData(App.currentAccount);

            Title = $"{App.currentAccount.EmplId} - {ViewModel.selectedMenu.viewTitle}";


        }

        // Item template of the comp-off request history list.
        private DataTemplate CreateCompOffHistoryItemTemplate()
        {
            // The factory lambda runs for each realized cell, so every row gets its own controls
            // and its own handler subscriptions. Its bindings resolve against the row item, which
            // the handlers cast to CompOffReqHistoryLookupModel.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                var frame = new Frame
                {
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    Margin = new Thickness(10, 5, 10, 5),
                    CornerRadius = 5
                };
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

                var swipeView = new SwipeView
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

                var tapGesture = new TapGestureRecognizer();
                // Binding to "." passes the whole row item as the tap parameter, which
                // ListView_Tapped casts back to read its id.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tapGesture.Tapped += ListView_Tapped;
                swipeView.GestureRecognizers.Add(tapGesture);

                var deleteItem = new SwipeItem
                {
                    IconImageSource = "delete.png"
                };
                // The action is hidden on rows whose IsPending is false, so only pending rows
                // offer it.
                deleteItem.SetBinding(SwipeItem.IsVisibleProperty, new Binding("IsPending"));
                deleteItem.SetDynamicResource(SwipeItem.BackgroundColorProperty, "NavigationBarColor");
                // The row item becomes the command parameter, and Delete_Invoked reads it from the
                // sender MenuItem.
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                deleteItem.Invoked += Delete_Invoked;

                var rightItems = new SwipeItems();
                rightItems.Add(deleteItem);
                swipeView.RightItems = rightItems;

                var itemGrid = new Grid
                {
                    Padding = new Thickness(0)
                };
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The star widths 0.5, 54.5, 10 and 35 add up to 100, so the columns take those
                // percentages of the row: a thin line, the dates and project, an empty spacer,
                // then the status.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(54.5, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });

                // A 2-unit-wide vertical line, pulled 5 units left by its margin, marks the row's
                // left edge.
                var lineBox = new BoxView
                {
                    Margin = new Thickness(-5, 0, 0, 0),
                    WidthRequest = 2
                };
                Grid.SetRow(lineBox, 0);
                Grid.SetRowSpan(lineBox, 3);
                Grid.SetColumn(lineBox, 0);
                lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                itemGrid.Children.Add(lineBox);

                var dateStack = new StackLayout
                {
                    Margin = new Thickness(5, 10, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetRow(dateStack, 0);
                Grid.SetColumn(dateStack, 1);

                var requestDateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                requestDateLabel.SetBinding(Label.TextProperty, new Binding("compOffReqDate"));
                requestDateLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                dateStack.Children.Add(requestDateLabel);

                var separatorLabel = new Label
                {
                    Text = "-",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                separatorLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                // The dash gets per-platform margins: extra right space on Android and a 3-unit
                // upward shift on iOS. Other platforms keep the default.
                if (Device.RuntimePlatform == Device.Android)
                    separatorLabel.Margin = new Thickness(0, 0, 5, 0);
                else if (Device.RuntimePlatform == Device.iOS)
                    separatorLabel.Margin = new Thickness(0, -3, 0, 0);
                dateStack.Children.Add(separatorLabel);

                // EndAndExpand pushes the expiry date to the right end of the horizontal stack,
                // after the dash.
                var expiryDateLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                expiryDateLabel.SetBinding(Label.TextProperty, new Binding("compOffExpDate"));
                expiryDateLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                dateStack.Children.Add(expiryDateLabel);

                itemGrid.Children.Add(dateStack);

                var projectLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5, 5, 0, 8),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                projectLabel.SetBinding(Label.TextProperty, new Binding("projectId"));
                Grid.SetRow(projectLabel, 2);
                Grid.SetColumn(projectLabel, 1);
                projectLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                itemGrid.Children.Add(projectLabel);

                var statusGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(2, 0, 10, 0)
                };
                Grid.SetColumn(statusGrid, 3);
                Grid.SetRow(statusGrid, 0);
                Grid.SetRowSpan(statusGrid, 3);
                // A fixed 35-unit column holds the 25×25 icon, and an Auto column sizes itself to
                // the status text.
                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var statusImage = new Image
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 25,
                    WidthRequest = 25
                };
                Grid.SetColumn(statusImage, 0);
                Grid.SetRow(statusImage, 0);
                // The icon source is derived from approvalStatus through whatever converter
                // FindConverter returns. When that is null, the binding uses no converter.
                statusImage.SetBinding(Image.SourceProperty, new Binding("approvalStatus", converter: FindConverter("NameBGColorConverter")));
                statusGrid.Children.Add(statusImage);

                // The -5 left margin draws the status text into the icon column's spare 10 units.
                var statusLabel = new Label
                {
                    Margin = new Thickness(-5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                statusLabel.SetBinding(Label.TextProperty, new Binding("approvalStatus"));
                Grid.SetColumn(statusLabel, 1);
                Grid.SetRow(statusLabel, 0);
                statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                statusGrid.Children.Add(statusLabel);

                itemGrid.Children.Add(statusGrid);

                // The nesting is cell, frame, swipe view, grid. The clipping frame trims the swipe
                // view to its 5-unit rounded corners.
                swipeView.Content = itemGrid;
                frame.Content = swipeView;
                cell.View = frame;
                return cell;
            });
        }

        /// <summary>
        /// Searches the page's own Resources first, then the application's, and takes the first key
        /// match. Returns null when the key is in neither place. Also returns null when the value
        /// found is not an IValueConverter, because the "as" cast gives null. A non-converter found
        /// on the page stops the search before the application is checked.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        /// <summary>
        /// Navigation is gated by the view model's TapGesture_IsTimeMarking flag and by the
        /// active-screen check. The flag is cleared before the push, so repeated taps return early
        /// until something sets it true again.
        /// </summary>
        private async void ListView_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                var menuId = ViewModel.selectedMenu.menuId;

                if (!ViewModel.TapGesture_IsTimeMarking) return;

                if (!App.IsActiveScreen(this)) return;
                // This method opens the loader but closes it only in the catch block.
                ViewModel.loaderStatus = EnumFile.LoaderStatus.Open;

                // Throws if the parameter is not a CompOffReqHistoryLookupModel, and the catch
                // block handles that.
                var obj = (CompOffReqHistoryLookupModel)((Xamarin.Forms.TappedEventArgs)e).Parameter;
                ViewModel.TapGesture_IsTimeMarking = false;
                // The details page receives the selected menu's id and the tapped request's id.
                await Navigation.PushAsync(new TimeSheetCompOffDetailsPage(menuId, obj.id));
            }
            catch (Exception ex)
            {
                ViewModel.loaderStatus = EnumFile.LoaderStatus.Close;
                ex.Track();
            }
        }
        /// <summary>
        /// Confirms, deletes through the view model, then updates both collections and reports the
        /// result. Every failure path ends with the loader closed.
        /// </summary>
        private async void Delete_Invoked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var menuId = ViewModel.selectedMenu.menuId;

                // A sender that is not a MenuItem, or a parameter of another type, throws and
                // falls through to the catch block.
                var CompOffHistoryId = ((CompOffReqHistoryLookupModel)((Xamarin.Forms.MenuItem)sender).CommandParameter).id;           
                // The request is looked up again by id in the live collection. If it is no longer
                // there, the handler returns before any prompt.
                var objToDelete = ViewModel.CompOffRequestsHistoryCollection.Where(x => x.id == CompOffHistoryId).FirstOrDefault();
                if (objToDelete == null) return;

                // The index is taken before the awaits and later applied to
                // currentCompOffRequestsHistoryCollection, so that collection must hold the item
                // at the same position.
                var index = ViewModel.CompOffRequestsHistoryCollection.IndexOf(objToDelete);

                // The prompt uses DisplayAction in lower case; for example, "Cancel" gives "Are
                // you sure to cancel this request?". A null DisplayAction throws and is handled by
                // the catch block.
                var IsDeleteCompOffRequest = await DisplayAlert("Delete Comp-off Request", "Are you sure to " + objToDelete.DisplayAction.ToLower() + " this request?", "OK", "Cancel");
                if (!IsDeleteCompOffRequest) return;

                // Checked only after the dialog returns. If the user left this screen in the
                // meantime, nothing is deleted and the loader stays closed.
                if (!App.IsActiveScreen(this)) return;
                ViewModel.loaderStatus = EnumFile.LoaderStatus.Open;

                bool IsDelete = await ViewModel.DeleteCompOff(CompOffHistoryId);
                var NotificationMessage = "";

                // "Pending" or "Approved" gives the cancelled wording, and any other status gives
                // retracted. The comparison is exact and case-sensitive, so "pending" would
                // produce the retracted text.
                if(objToDelete.approvalStatus == "Pending" || objToDelete.approvalStatus == "Approved")
                    NotificationMessage = $"You have cancelled Comp-off request from {objToDelete.Date}.";
                else
                    NotificationMessage = $"You have retracted Comp-off request from {objToDelete.Date}.";


                // On false the loader simply closes, with no message and no change to the list.
                if (IsDelete)
                {                  
                    // Both collections change only after DeleteCompOff has reported success.
                    ViewModel.currentCompOffRequestsHistoryCollection.RemoveAt(index);
                    ViewModel.CompOffRequestsHistoryCollection.Remove(objToDelete);
                    ViewModel.loaderStatus = EnumFile.LoaderStatus.Close;

                    // The loader is closed before this pause, so the notification appears after
                    // the loader has gone.
                    await Task.Delay(100);
                    await App.ShowNotification("Comp-off Session", NotificationMessage);
                }
                else
                    ViewModel.loaderStatus = EnumFile.LoaderStatus.Close;
            }
            catch (Exception ex)
            {
                // Exceptions from casting, DeleteCompOff or the notification all land here. The
                // loader closes and the exception goes to Track, and anything already removed
                // stays removed.
                ViewModel.loaderStatus = EnumFile.LoaderStatus.Close;
                ex.Track();
            }
        }
    }
    
}
