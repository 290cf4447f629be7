namespace Evvilor.Quaterix.Views.Law
{
    using System;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Evvilor.Quaterix.Models;
    using Evvilor.Quaterix.ViewModels.Law;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LawsPage : ContentPage
    {
        private LawsViewModel viewModel;

        public LawsPage() : this(false)
        {
        }

        public LawsPage(bool isCodifiedLaw, LawCategory lawCategory = null)
        {
            InitializeComponent();

            this.BindingContext = this.viewModel = new LawsViewModel(isCodifiedLaw, lawCategory);
        }

        private void ContentPage_SizeChanged(object sender, EventArgs e)
        {
            // Portrait when narrower than tall; a square size counts as landscape and gets the
            // side-by-side layout.
            if (this.Width < this.Height)
            {
                this.filterStackLayout.Orientation = StackOrientation.Vertical;
                // Stacked sections need a thin horizontal separator line, so its height is set
                // and its width is left to the layout again.
                this.separatorBoxView.HeightRequest = 1;
                this.separatorBoxView.WidthRequest = -1;

                if (this.filterExpander.IsExpanded)
                {
                    // Collapsing then re-expanding makes the expander remeasure its content for
                    // the new orientation. This only runs when already expanded, so a collapsed
                    // filter stays collapsed.
                    this.filterExpander.IsExpanded = !this.filterExpander.IsExpanded;
                    this.filterExpander.IsExpanded = !this.filterExpander.IsExpanded;
                }
            }
            else
            {
                this.filterStackLayout.Orientation = StackOrientation.Horizontal;
                // Side-by-side sections need a vertical separator, so its width is set instead
                // and its height is left to the layout.
                this.separatorBoxView.WidthRequest = 1;
                this.separatorBoxView.HeightRequest = -1;

                if (this.filterExpander.IsExpanded)
                {
                    this.filterExpander.IsExpanded = !this.filterExpander.IsExpanded;
                    this.filterExpander.IsExpanded = !this.filterExpander.IsExpanded;
                }
            }
        }
    }
}
