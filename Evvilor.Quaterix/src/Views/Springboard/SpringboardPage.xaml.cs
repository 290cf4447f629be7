/*
 * Switches the page's grid between a portrait and a landscape layout whenever the page size
 * changes. In portrait (Width less than Height), column 0 collapses and the logo spans four
 * columns across the top row. Otherwise, column 0 takes three star units and the logo fills it
 * down eight rows. Spans and columns of the remaining controls are reset in both branches, so
 * either layout can follow the other.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Springboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpringboardPage : ContentPage
    {
        public SpringboardPage()
        {
            // InitializeComponent must run first, because it creates the named grid and controls
            // that the size handler rearranges.
            InitializeComponent();
        }

        void ContentPage_SizeChanged(object sender, System.EventArgs e)
        {
            // A square page, where Width equals Height, takes the landscape branch.
            if (Width < Height)
            {
                // A zero-width column 0 removes the landscape logo column, so the logo moves into
                // row 0, which gets three star units of height.
                springboardGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Absolute);
                springboardGrid.RowDefinitions[0].Height = new GridLength(3, GridUnitType.Star);

                Grid.SetRow(logoCachedImage, 0);
                Grid.SetColumn(logoCachedImage, 0);
                Grid.SetColumnSpan(logoCachedImage, 4);
                Grid.SetRowSpan(logoCachedImage, 1);
                logoCachedImage.Margin = new Thickness(0, 10, 0, 10);

                // In portrait, each button and its label span two columns, against one in
                // landscape.
                Grid.SetColumnSpan(aboutUsButton, 2);
                Grid.SetColumnSpan(aboutUsButtonLabel, 2);
                Grid.SetColumnSpan(logoutButton, 2);
                Grid.SetColumnSpan(logoutButtonLabel, 2);
                Grid.SetColumnSpan(poweredbyLabel, 3);
                Grid.SetColumn(poweredbyLabel, 1);
            }
            else
            {
                springboardGrid.ColumnDefinitions[0].Width = new GridLength(3, GridUnitType.Star);
                // An Auto height lets row 0 size to its content, because the logo now runs down
                // column 0 rather than filling this row.
                springboardGrid.RowDefinitions[0].Height = GridLength.Auto;

                Grid.SetColumn(logoCachedImage, 0);
                Grid.SetRow(logoCachedImage, 0);
                Grid.SetColumnSpan(logoCachedImage, 1);
                Grid.SetRowSpan(logoCachedImage, 8);
                logoCachedImage.Margin = new Thickness(20, 0, 20, 0);

                Grid.SetColumnSpan(aboutUsButton, 1);
                Grid.SetColumnSpan(aboutUsButtonLabel, 1);
                Grid.SetColumnSpan(logoutButton, 1);
                Grid.SetColumnSpan(logoutButtonLabel, 1);
                Grid.SetColumnSpan(poweredbyLabel, 1);
                // This undoes the portrait placement, where poweredbyLabel starts at column 1 and
                // spans three columns.
                Grid.SetColumn(poweredbyLabel, 0);


            }
        }
    }
}
