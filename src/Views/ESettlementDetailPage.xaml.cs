using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using Xamarin.Essentials;
using JalveTo.Services;
using Xamarin.Auth;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using JalveTo.ViewModels;
using JalveTo.Droid;

namespace JalveTo.Views
{
    public partial class ESettlementDetailPage : ContentPage
    {
        /// <summary>
        /// Rebuilds one card per voucher line into SkillsView, clearing it first so a repeat call
        /// replaces the cards instead of appending duplicates. The busy flag is set inside try and
        /// cleared in finally, so it is reset even when the loop exits early or throws.
        /// </summary>
        private void DisplayLineView()
        {
            SkillsView.Children.Clear();
            var BaseFontColor = (Xamarin.Forms.Color)GetThemeColor("LableTextWhiteColor");
            var backGroundColorRow1 = (Xamarin.Forms.Color)GetThemeColor("PageHighlited");
            // The "red" colour reads the same theme key as the base font colour, so the details
            // link is styled like the other text apart from being bold.
            var redColor = (Xamarin.Forms.Color)GetThemeColor("LableTextWhiteColor");
            var fgreenColor = (Xamarin.Forms.Color)GetThemeColor("LableTextGrayColor");
            try
            {
                ViewModel.OperationInProgress = true;

                List<OBLELIN_EM_LNDET_VW> lineList = ViewModel.OBLELIN_EM_LNDET_VW;
                for (var cong = 0; cong < lineList.Count; cong++)
                {

                    var T = lineList[cong];
                    // A null entry stops the whole rebuild rather than skipping that line: cards
                    // already added stay, and no card is made for this line or any after it. The
                    // finally block still clears the busy flag.
                    if (T == null)
                    {
                        return;
                    }

                    CurvedLayout loopDetails1;

                    loopDetails1 = new CurvedLayout();
                    loopDetails1.Spacing = 5;
                    loopDetails1.Padding = new Thickness(5, 5, 5, 5);
                    loopDetails1.Margin = new Thickness(5, 5, 5, 5);
                    loopDetails1.HasStroke = false;
                    loopDetails1.CurvedCornerRadius = 5;
                    loopDetails1.BackgroundColor = backGroundColorRow1;
                    loopDetails1.HorizontalOptions = LayoutOptions.Center;

                    Grid grid = new Grid { };

                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });

                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
                    // A single card gets fixed column proportions: 300:300 on tablets, 0.5:0.8
                    // elsewhere. With several cards the two middle columns are split evenly. The
                    // outer 10-unit columns act as side gutters in every case.
                    if (lineList.Count == 1)
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300, GridUnitType.Star) });
                        }
                        else
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.5, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.8, GridUnitType.Star) });
                        }
                    }
                    else
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    }
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
                    Label inv_doc_no = new Label
                    {
                        Text = "Voucher Line No.",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label inv_doc_date = new Label
                    {
                        Text = "Unit Price",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invline = new Label
                    {
                        Text = "Quantity",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invlineamt = new Label
                    {
                        Text = "Merchandise Amt",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label linedesc = new Label
                    {
                        Text = "Merch. Amt BSE",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };
                    Label start = new Label();
                    // Shows the position as "index/total", e.g. the third line of 7 reads "3/7".
                    // The total comes from ViewModel.LineTotal, not lineList.Count, so the two can
                    // disagree if LineTotal is out of step with the list.
                    start.Text = ((cong + 1).ToString() + "/" + ViewModel.LineTotal.ToString());
                    start.HorizontalOptions = LayoutOptions.End;
                    start.VerticalOptions = LayoutOptions.End;
                    start.TextColor = fgreenColor;
                    start.Font = Style.FontSize_Medium;
                    start.FontFamily = "RobotoSlab";
                    Label ViewMore = new Label
                    {
                        ClassId = cong.ToString(),
                        Text = "Distribution Details...",
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = redColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab",
                        FontAttributes = FontAttributes.Bold,
                    };
                    // One recognizer is attached to both the link label and the whole grid, so a
                    // tap anywhere on the card opens the same line's details.
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    ViewMore.GestureRecognizers.Add(tapGestureRecognizer);
                    grid.GestureRecognizers.Add(tapGestureRecognizer);
                    // The handler reads ViewMore.ClassId from the label captured for this
                    // iteration, so each card resolves to its own index, not the last value of the
                    // loop variable.
                    tapGestureRecognizer.Tapped += (s, e) => {
                        // handle the tap
                        ClickedMore(ViewMore.ClassId);
                    };

                    Label inv_doc_noval = new Label
                    {
                        Text = T.VOUCHER_LINE_NUM.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label inv_doc_dateval = new Label
                    {
                        Text = T.BASE_CURRENCY+ " " + T.UNIT_PRICE.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invlineval = new Label
                    {
                        Text = T.QTY_VCHR,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invlineamtval = new Label
                    {
                        Text = T.BASE_CURRENCY + " " + T.MERCHANDISE_AMT.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label linedescval = new Label
                    {
                        Text = T.BASE_CURRENCY + " " + T.MERCH_AMT_BSE.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = BaseFontColor,
                        Font = Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    // The position counter sits in row 0, starting at column 2 and spanning two
                    // columns, so it reaches into the right gutter.
                    grid.Children.Add(start, 2, 0);
                    Grid.SetColumnSpan(start, 2);

                    grid.Children.Add(inv_doc_noval, 2, 1);
                    grid.Children.Add(inv_doc_dateval, 2, 2);
                    grid.Children.Add(invlineval, 2, 3);
                    grid.Children.Add(invlineamtval, 2, 4);
                    grid.Children.Add(linedescval, 2, 5);

                    // Captions go in column 1 and values in column 2 on rows 1 to 5, keeping each
                    // caption on the same row as its value.
                    grid.Children.Add(inv_doc_no, 1, 1);
                    grid.Children.Add(inv_doc_date, 1, 2);
                    grid.Children.Add(invline, 1, 3);
                    grid.Children.Add(invlineamt, 1, 4);
                    grid.Children.Add(linedesc, 1, 5);
                    // The details link sits in the last row at column 1 and spans three columns,
                    // through the right gutter.
                    grid.Children.Add(ViewMore, 1, 6);
                    Grid.SetColumnSpan(ViewMore, 3);

                    loopDetails1.Children.Add(grid);
                    SkillsView.Children.Add(loopDetails1);
                }

            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged. Cards added before the failure
                // remain on screen.
                Models.Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "eSettlementDetailPage", "");
            }
            finally
            {
                ViewModel.OperationInProgress = false;
            }
        }
    }
}
