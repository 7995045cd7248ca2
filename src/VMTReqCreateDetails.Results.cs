/*
 * Handles the back, reset and start-date events of a request-creation page, and defines two
 * list-row templates. The back handler removes the page beneath the current one and then pops, so
 * the user lands two pages back. Reset pops only the current page. Any exception in these handlers
 * is logged through Config.WriteLogInfo and not rethrown.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalveTo.Resources;
using JalveTo.Helper;
using System.Net.Mail;
using JalveTo.Models.VMTRequest;
using JalveTo.Models;
using JalveTo.Helper.Controls;

namespace JalveTo
{
    public partial class VMTReqCreateDetails : ContentPage
    {
        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // With three or more pages on the stack, removing the entry at Count - 2 makes
                // PopAsync return to the page below it, so one screen is skipped. With fewer than
                // two pages the index is negative, and the resulting exception is only logged.
                this.Navigation.RemovePage(this.Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]); //remove previous page
                await this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Done", ex.Message, "", "", "VMTReqCreateDtls");
            }
        }

        private async void reset(object sender, EventArgs e)
        {
            try
            {
                await this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("reset", ex.Message, "", "", "VMTReqCreateDtls");
            }
        }

        private async void startdate_selected(object sender, EventArgs e)
        {
            try
            {
                // When type_id is 8, any chosen facilities are cleared and the end date is set
                // equal to the start date.
                if (type_id == 8)
                {
                    if (ViewModel.VisitorFacilityList.Count > 0) //if they have selected facility
                    {
                        ClearFacilityView();
                    }
                    endDatePicker.Date = startDatePicker.Date; //load same date
                }
                else
                    endDatePicker.MinimumDate = startDatePicker.Date;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("startdate_selected", ex.Message, "", "", "VMTReqCreateDtls");
            }
        }

        /// <summary>
        /// Each row stacks visit_facility_name above ResultMsg. The styles are set as dynamic
        /// resources, so later resource changes restyle the rows.
        /// </summary>
        DataTemplate recordsdataTemplate = new DataTemplate(() =>
        {
            #region object

            var facilityLbl = new Label
            {
                HorizontalOptions = LayoutOptions.Start
            };
            facilityLbl.SetBinding(Label.TextProperty, "visit_facility_name");
            facilityLbl.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");

            var nameLbl = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            nameLbl.SetBinding(Label.TextProperty, "ResultMsg");
            nameLbl.SetDynamicResource(VisualElement.StyleProperty, "LableMediumWhite");
            #endregion


            var stackLayout = new StackLayout
            {
                Padding = new Thickness(15),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                        facilityLbl,
                        nameLbl,
                 }
            };


            var viewCell = new ViewCell
            {
            };

            viewCell.View = stackLayout;
            return viewCell;
        });

        /// <summary>
        /// Each row is a single label bound to the item's name property.
        /// </summary>
        DataTemplate Escortdtl = new DataTemplate(() =>
        {
            #region object

            var nameLbl = new Label
            {
                Margin = new Thickness(10)
            };
            nameLbl.SetBinding(Label.TextProperty, "name");
            nameLbl.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            #endregion


            var viewCell = new ViewCell
            {
            };

            viewCell.View = nameLbl;
            return viewCell;
        });


    }
}
