/*
 * A terms-and-conditions page that creates its own view model as binding context. Each time the
 * page appears, it asks that view model to refresh and then fills four labels with fixed legal
 * text. The labels First, Second, Third and Fourth come from the page's XAML, and
 * InitializeComponent connects them.
 */
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsndConditions : ContentPage
    {
        public TermsndConditions()
        {
            InitializeComponent();
            // The view model is assigned after InitializeComponent, so any bindings in the XAML
            // resolve against it. The property below depends on this assignment.
            this.BindingContext = new TermsndConditionsVM();
        }
        /// <summary>
        /// The as cast gives null if the binding context is later replaced by another type, and
        /// OnAppearing would then fail on refresh.
        /// </summary>
        public TermsndConditionsVM termsndConditions => this.BindingContext as TermsndConditionsVM;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refresh runs on every appearance, not just the first, and always before the label
            // texts are set.
            termsndConditions.refresh();
            // The label texts are reassigned each time the page appears, which overwrites any
            // value a binding gave them.
            First.Text = "PLEASE READ ALL OF THE FOLLOWING TERMS AND CONDITIONS OF USE (\"Terms\") BEFORE USING NORTHWIND - U&NORTHWIND.";
            this.Second.Text = "Northwind Traders Ltd (\"Northwind\",\"We\",\"Us\" and \"Ours\") is the owner and operator of the App, and reserves the right, in its sole discretion, to modify the Terms at any time, with or without notice to you. Any such modifications shall be effective immediately, so you should continue to review the Terms whenever you access the App for use. If, at any time, you do not wish to accept the Terms, you should immediately discontinue the use of the App. Northwind reserves the right, in its sole discretion, to discontinue this App, in whole or in part, or to prevent or restrict your use of the App, in each case with or without notice to you.";

            this.Third.Text = "Northwind exclusively owns the text, data, audios, videos, images, photographs, graphics, logos, descriptions and other material provided on the App unless otherwise noted. You may not use the content for any other purpose. You may not reproduce, modify, transmit, display, publish, sell, create derivative works, or distribute by any means, method, or process whatsoever, now known or hereafter developed, any content for commercial purposes. Nothing in these Terms or on the App shall be construed as conferring any intellectual property or other propriety rights to you. You agree to observe copyright and other applicable laws and may not use the content in any manner that infringes or violates the rights of any person or entity. Northwind holds all rights to the content and marks contained on this App.";

            this.Fourth.Text = "These Terms and Conditions, and any rights and licenses granted here under, may not be transferred or assigned by you.";
            
        }
    }
}
