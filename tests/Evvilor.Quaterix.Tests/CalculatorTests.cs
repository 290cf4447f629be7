/*
 * UI tests for the calculator page, opened from the springboard into MainPage's detail. They set
 * values through the page's numeric boxes and entries and press the calculate commands. They then
 * compare the view model's court, lawyer, arbitrators' and arbitration administrative fees,
 * interest and total, to two decimals. Other tests check that a non-numeric or zero amount zeroes
 * every fee, and that copy and paste go through the clipboard with a toast.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Evvilor.Quaterix.ViewModels.Calculator;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.Calculator;
using Quaterix.Host;
using Syncfusion.SfNumericTextBox.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class CalculatorTests
    {
        /// <summary>
        /// Returns the detail page and its view model together, so tests can set controls on the
        /// page and read results from the view model.
        /// </summary>
        static async Task<(CalculatorPage, CalculatorViewModel)> OpenCalculator()
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, "Calculator");
            await TestApp.Until(() => TestApp.Top is MainPage);
            var page = (CalculatorPage)((MainPage)TestApp.Top).Detail;
            return (page, (CalculatorViewModel)page.BindingContext);
        }

        [Fact]
        public void AnAmountGivesTheFourFeesAtEachBandsEdges() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel) = await OpenCalculator();
            var amount = page.FindByName<SfNumericTextBox>("amountTextBox");
            // amount, court fee, arbitrators' fee, arbitration administrative fee
            var cases = new double[][]
            {
                new double[] { 100, 5, 13500, 9000 },
                new double[] { 101, 7.5, 13500, 9000 },
                new double[] { 1000, 50, 13500, 9000 },
                new double[] { 10000, 410, 13500, 9000 },
                new double[] { 50000, 1850, 13500, 9000 },
                new double[] { 50001, 1865, 13500.1, 9000.05 },
                new double[] { 100000, 3350, 18500, 11250 },
                new double[] { 150000, 3350 + 750, 23500, 13500 },
                new double[] { 200000, 4850, 26750, 15007.5 },
                new double[] { 250000, 5350, 30000, 16515 },
                new double[] { 450000, 7350, 43000, 22545 },
                new double[] { 1350000, 16350, 81070, 40725 },
                new double[] { 512000000, 5122850, 969594, 418991 },
                new double[] { 600000000, 6002850, 1021163, 435966 },
            };

            // Each row sets the amount, presses CalculateCommand and checks all four results. The
            // rows come in pairs around edges such as 100 and 101 or 50000 and 50001, so a result
            // from the wrong band fails on one side. The lawyer fee is not in the table: it is
            // always a tenth of the amount, so 250000 gives 25000.
            foreach (var c in cases)
            {
                // The value is set on the control rather than on the view model, so the control's
                // binding is part of what is checked.
                amount.Value = c[0];
                TestApp.Press(page, viewModel.CalculateCommand);

                // The third argument is the decimal precision, so values are compared after
                // rounding to two places.
                Assert.Equal(c[1], viewModel.JudgePaymentAmount, 2);
                Assert.Equal(c[0] * 0.10, viewModel.LawyerPaymentAmount, 2);
                Assert.Equal(c[2], viewModel.ArbitratorsFee, 2);
                Assert.Equal(c[3], viewModel.ArbitrationAdministrativeFee, 2);
            }
        });

        [Fact]
        public void ANonNumberOrZeroAmountGivesZeros() => FormsHost.RunOnMainThread(async () =>
        {
            var (_, viewModel) = await OpenCalculator();
            // 5000 is calculated first, so non-zero results are in place. The non-numeric string
            // parameter must then reset all four results to zero.
            viewModel.CalculateCommand.Execute(5000.0);

            viewModel.CalculateCommand.Execute("ሺህ");
            Assert.Equal(new[] { 0.0, 0, 0, 0 }, new[] { viewModel.JudgePaymentAmount, viewModel.LawyerPaymentAmount, viewModel.ArbitratorsFee, viewModel.ArbitrationAdministrativeFee });
            // The same holds for an amount of 0.0 passed as a double after another 5000
            // calculation.
            viewModel.CalculateCommand.Execute(5000.0);
            viewModel.CalculateCommand.Execute(0.0);
            Assert.Equal(new[] { 0.0, 0, 0, 0 }, new[] { viewModel.JudgePaymentAmount, viewModel.LawyerPaymentAmount, viewModel.ArbitratorsFee, viewModel.ArbitrationAdministrativeFee });
        });

        [Fact]
        public void InterestFromPrincipalYearsAndMonthsAndNoInterestWithoutAPrincipal() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel) = await OpenCalculator();
            // Entries are taken in visual order: the first is set to 1 and the second to 6, for
            // years and months. The last numeric box holds the principal.
            var entries = page.Descendants().OfType<Entry>().ToList();
            page.Descendants().OfType<SfNumericTextBox>().Last().Value = 10000;
            entries[0].Text = "1";
            entries[1].Text = "6";

            TestApp.Press(page, viewModel.CalculateInterestCommand);
            // With a principal of 10000, one year and six months, the interest is 1350 and the
            // total is principal plus interest, 11350.
            Assert.Equal(1350, viewModel.InterestAmount, 2);
            Assert.Equal(11350, viewModel.TotalAmount, 2);

            // Principal is set on the view model directly. With no principal, both interest and
            // total must come out as exactly zero.
            viewModel.Principal = 0;
            TestApp.Press(page, viewModel.CalculateInterestCommand);
            Assert.Equal(0, viewModel.InterestAmount);
            Assert.Equal(0, viewModel.TotalAmount);
        });

        [Fact]
        public void CopyPutsTheFormattedFeeOnTheClipboardAndPasteFillsTheAmount() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel) = await OpenCalculator();
            var amount = page.FindByName<SfNumericTextBox>("amountTextBox");
            amount.Value = 250000;
            TestApp.Press(page, viewModel.CalculateCommand);

            ((IButtonController)page.Descendants().OfType<Button>().First(b => b.Command == viewModel.CopyCommand && (double)b.CommandParameter == viewModel.JudgePaymentAmount)).SendClicked();
            // The copy button is found by its CopyCommand and a parameter equal to
            // JudgePaymentAmount. For 250000 that fee is 5350, so the text copied is 5,350.00, and
            // a toast reports the same value followed by a fixed suffix.
            await TestApp.Until(() => UserDialogs.Toasts.LastOrDefault() == "5,350.00 ተቀድቷል!");
            Assert.Equal("5,350.00", await Clipboard.GetTextAsync());

            // A plain decimal string on the clipboard must be parsed into Amount by PasteCommand.
            // The clipboard read is asynchronous, so Amount is polled.
            await Clipboard.SetTextAsync("1234.5");
            TestApp.Press(page, viewModel.PasteCommand);
            await TestApp.Until(() => viewModel.Amount == 1234.5);
        });
    }
}
