/*
 * Builds the request page in code: a bound summary header, scrollable claim and requester cards,
 * and a spinner over both rows.
 */
using Xamarin.Forms;

namespace JalveTo
{
	public partial class RMApprovalDetailsPage : ContentPage
	{
		/// <summary>
		/// Named fields such as CommentBox and Spinner stay null until this method assigns them.
		/// </summary>
		private void InitializeComponent()
		{
			Title = "RM REQUEST";
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			BackgroundColor = global::JalveTo.Style.BackgroundColor_Light;

			var rootGrid = new Grid();
			rootGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new OnPlatform<GridLength>
				{
					iOS = new GridLength(0.4, GridUnitType.Star),
					Android = new GridLength(0.5, GridUnitType.Star),
					WinPhone = new GridLength(0.5, GridUnitType.Star)
				}
			});
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			// Summary header
			Summary_view = new Grid();
			Grid.SetRow(Summary_view, 0);

			Background = new Image
			{
				BackgroundColor = Color.Gray,
				Aspect = Aspect.AspectFill,
				Opacity = 1.0
			};
			Background.SetBinding(Image.SourceProperty, "Background");
			Summary_view.Children.Add(Background);

			var headerLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, -20, 0, 0),
				Padding = new Thickness(10, 20, 10, 10)
			};

			var photoLayout = new StackLayout { HorizontalOptions = LayoutOptions.Center };
			var photo = new CircularImage
			{
				Aspect = Aspect.AspectFit,
				HeightRequest = 50,
				WidthRequest = 60
			};
			photo.SetBinding(Image.SourceProperty, new Binding("RMDetails.Originator_photo", converter: Application.Current?.Resources["Base64ToImage"] as IValueConverter));
			photo.SetBinding(CircularImage.ImgSourceProperty, "RMDetails.Originator_photo");
			photoLayout.Children.Add(photo);
			headerLayout.Children.Add(photoLayout);

			var nameLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalTextAlignment = TextAlignment.Center
			};
			nameLabel.SetBinding(Label.TextProperty, "RMDetails.name");
			nameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");
			headerLayout.Children.Add(nameLabel);

			var idLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End
			};
			idLabel.SetBinding(Label.TextProperty, "RMDetails.orginatorid");
			idLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
			headerLayout.Children.Add(idLabel);

			var submittedLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				Margin = new Thickness(0, 10, 0, 0)
			};
			submittedLabel.SetBinding(Label.TextProperty, new Binding("RMDetails.SUBMISSION_DATE_label", stringFormat: "Submitted on: {0:dddd, MMMM dd}"));
			submittedLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
			headerLayout.Children.Add(submittedLabel);

			Summary_view.Children.Add(headerLayout);
			rootGrid.Children.Add(Summary_view);

			// Request content
			var contentGrid = new Grid();
			Grid.SetRow(contentGrid, 1);

			var scrollView = new ScrollView { IsClippedToBounds = true };
			var mainLayout = new StackLayout();

			var claimCard = new CurvedLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(10, 10, 10, 20),
				Margin = new Thickness(10, 10, 10, 10),
				Spacing = 20
			};

			ClaimView = new Grid { RowSpacing = 10 };
			ClaimView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			ClaimView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			ClaimView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			ClaimView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var carouselGrid = new Grid { RowSpacing = 10 };
			Grid.SetRow(carouselGrid, 0);
			Grid.SetColumnSpan(carouselGrid, 2);

			cview = new CarouselView();
			cview.SetBinding(ItemsView.ItemsSourceProperty, "RMDetails.hrReportTrans");
			cview.ItemTemplate = new DataTemplate(CreateEmployeeView);
			carouselGrid.Children.Add(cview);
			ClaimView.Children.Add(carouselGrid);

			var actionGrid = new Grid { RowSpacing = 10 };
			Grid.SetRow(actionGrid, 1);
			Grid.SetColumnSpan(actionGrid, 2);
			actionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var commentLayout = new StackLayout();
			Grid.SetRow(commentLayout, 0);
			Grid.SetColumn(commentLayout, 0);
			Grid.SetColumnSpan(commentLayout, 2);

			CommentBox = new PlaceholderEditor
			{
				BackgroundColor = Color.White,
				HeightRequest = 70
			};
			CommentBox.SetValue(PlaceholderEditor.PlaceholderProperty, "Your Comments");
			CommentBox.SetValue(PlaceholderEditor.PlaceholderColorProperty, global::JalveTo.Style.TextColor_Gray);
			CommentBox.SetBinding(Editor.TextProperty, "Comments", BindingMode.TwoWay);
			CommentBox.Focused += Handle_Focused;
			CommentBox.Unfocused += Handle_Unfocused;
			commentLayout.Children.Add(CommentBox);

			var buttonGrid = new Grid();
			buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			Action_Reject = new Button
			{
				BackgroundColor = global::JalveTo.Style.BackgroundColor_Light,
				TextColor = global::JalveTo.Style.TextColor_Gray
			};
			Grid.SetRow(Action_Reject, 0);
			Grid.SetColumn(Action_Reject, 0);
			Action_Reject.Clicked += Action_Reject_Clicked;
			Action_Reject.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
			buttonGrid.Children.Add(Action_Reject);

			Action_PushBack = new Button
			{
				BackgroundColor = global::JalveTo.Style.BrandColor,
				IsEnabled = false,
				TextColor = Color.White
			};
			Grid.SetRow(Action_PushBack, 0);
			Grid.SetColumn(Action_PushBack, 1);
			Action_PushBack.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
			buttonGrid.Children.Add(Action_PushBack);

			Action_Approve = new Button
			{
				BackgroundColor = global::JalveTo.Style.BrandColor,
				TextColor = Color.White
			};
			Grid.SetRow(Action_Approve, 0);
			Grid.SetColumn(Action_Approve, 2);
			Action_Approve.Clicked += Action_Approve_Clicked;
			Action_Approve.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
			buttonGrid.Children.Add(Action_Approve);

			commentLayout.Children.Add(buttonGrid);
			actionGrid.Children.Add(commentLayout);
			ClaimView.Children.Add(actionGrid);
			claimCard.Children.Add(ClaimView);

			Emptyview = new Grid
			{
				IsVisible = false,
				HeightRequest = 150
			};
			Spinner = new ActivityIndicator
			{
				Color = global::JalveTo.Style.BrandColor,
				VerticalOptions = LayoutOptions.Center
			};
			Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
			Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
			Emptyview.Children.Add(Spinner);
			claimCard.Children.Add(Emptyview);

			DoneView = new Grid
			{
				IsVisible = false,
				HeightRequest = 150
			};
			var resultLabel = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, 0, 0, 20)
			};
			resultLabel.SetBinding(Label.TextProperty, "Result");
			resultLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading_black");
			DoneView.Children.Add(resultLabel);

			var doneButton = new Button
			{
				Text = "Done",
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = global::JalveTo.Style.BrandColor,
				TextColor = Color.White
			};
			doneButton.Clicked += Done_Button_Clicked;
			doneButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
			DoneView.Children.Add(doneButton);
			claimCard.Children.Add(DoneView);

			mainLayout.Children.Add(claimCard);

			// Requestor details
			DetailView = new CurvedLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(10, 10, 10, 10),
				Margin = new Thickness(10, 10, 10, 10),
				Spacing = 20
			};

			Detail_label = new Label();
			Detail_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
			DetailView.Children.Add(Detail_label);

			var detailGrid = new Grid();
			detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var captionLayout = new StackLayout();
			Grid.SetRow(captionLayout, 0);
			Grid.SetColumn(captionLayout, 0);

			Email = new Label { HeightRequest = 30 };
			Email.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
			captionLayout.Children.Add(Email);

			Phone = new Label { HeightRequest = 30 };
			Phone.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
			captionLayout.Children.Add(Phone);

			var projectCaption = new Label { Text = "Project", HeightRequest = 30 };
			projectCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
			captionLayout.Children.Add(projectCaption);

			var locationCaption = new Label { Text = "Location", HeightRequest = 30 };
			locationCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
			captionLayout.Children.Add(locationCaption);

			detailGrid.Children.Add(captionLayout);

			var valueLayout = new StackLayout();
			Grid.SetRow(valueLayout, 0);
			Grid.SetColumn(valueLayout, 1);

			SendMail = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				HeightRequest = 30
			};
			SendMail.SetBinding(Label.TextProperty, "RMDetails.orginatorEmail");
			SendMail.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
			valueLayout.Children.Add(SendMail);

			CallRequestor = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				HeightRequest = 30
			};
			CallRequestor.SetBinding(Label.TextProperty, "RMDetails.orginatorphone");
			CallRequestor.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
			valueLayout.Children.Add(CallRequestor);

			var projectLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				HeightRequest = 30
			};
			projectLabel.SetBinding(Label.TextProperty, "RMDetails.projectname");
			projectLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
			valueLayout.Children.Add(projectLabel);

			var locationLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				HeightRequest = 30
			};
			locationLabel.SetBinding(Label.TextProperty, "RMDetails.orginatorlocation");
			locationLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
			valueLayout.Children.Add(locationLabel);

			detailGrid.Children.Add(valueLayout);
			DetailView.Children.Add(detailGrid);
			mainLayout.Children.Add(DetailView);

			scrollView.Content = mainLayout;
			contentGrid.Children.Add(scrollView);
			rootGrid.Children.Add(contentGrid);

			ImageSpinner = new ActivityIndicator
			{
				Color = global::JalveTo.Style.BrandColor,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRowSpan(ImageSpinner, 2);
			ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
			ImageSpinner.SetBinding(VisualElement.IsVisibleProperty, "ImageOperationInProgress");
			rootGrid.Children.Add(ImageSpinner);

			Content = rootGrid;
		}
	}
}
