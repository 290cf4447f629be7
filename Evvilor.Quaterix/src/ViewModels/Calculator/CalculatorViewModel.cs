/*
 * Works out legal fees and interest for an entered amount and exposes each result as a bindable
 * property. Calculate turns a positive amount into a lawyer fee of ten percent, a court fee, an
 * arbitrators' fee and an arbitration administrative fee. Each fee table charges a base plus a
 * rate on the part of the amount above the tier's lower bound. Bad or non-positive input zeroes
 * all four fees. CalculateInterest applies nine percent a year simple interest to Principal over
 * Year and Month, while Copy and Paste move values through the clipboard and confirm with a toast.
 */
using System;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Evvilor.Quaterix.ViewModels.Calculator
{
    /// <summary>
    /// Keeps all members when the linker trims the build.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CalculatorViewModel : BaseViewModel
    {
        private double judgePaymentAmount;
        private double arbitratorsFee;
        private double lawyerPaymentAmount;
        private double arbitrationAdministrativeFee;
        private double amount;
        private double principal;
        private double interestAmount;
        private double totalAmount;

        private int year;
        private int month;

        public CalculatorViewModel()
        {
            CopyCommand = new Command(Copy);
            PasteCommand = new Command(Paste);
            CalculateCommand = new Command(Calculate);
            CalculateInterestCommand = new Command(CalculateInterest);
            MasterCommand = new Command(ShowMaster);
        }

        public ICommand CalculateCommand { get; set; }
        public ICommand CalculateInterestCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand PasteCommand { get; set; }

        /// <summary>
        /// Parses the command parameter's text. With 20000 the lawyer fee is 2000, and the court
        /// fee is 410 plus 40 steps of 250 at 9 each, which gives 770.
        /// </summary>
        void Calculate(object obj)
        {
            bool check = double.TryParse(obj?.ToString(), out double amount);

            // Unparsable text and zero or negative amounts clear all four fees rather than leave
            // old results showing.
            if (!check || amount <= 0)
            {
                JudgePaymentAmount = 0;
                LawyerPaymentAmount = 0;
                ArbitrationAdministrativeFee = 0;
                ArbitratorsFee = 0;

                return;
            }

            LawyerPaymentAmount = amount * 0.10;

            CalculateJudgePaymentAmount(amount);
            CalculateArbitratorsFee(amount);
            CalculateArbitrationAdministrativeFee(amount);

        }
        /// <summary>
        /// Numbers are copied with group separators and two decimals in the current culture, so
        /// 1234.5 becomes "1,234.50" where those symbols apply. Other objects copy their ToString
        /// text, and null copies nothing.
        /// </summary>
        async void Copy(object obj)
        {
            if (obj != null)
            {
                string textToCopy = string.Empty;

                if (obj is decimal decimalValue)
                {
                    textToCopy = decimalValue.ToString("#,##0.00");
                }

                else if (obj is double doubleValue)
                {
                    textToCopy = doubleValue.ToString("#,##0.00");
                }

                else
                {
                    textToCopy = obj.ToString();
                }

                await Clipboard.SetTextAsync(textToCopy);
                // The toast, which echoes the copied text, is raised on the main thread after the
                // clipboard write completes.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayToast(textToCopy + " ተቀድቷል!");
                });
            }
        }
        /// <summary>
        /// Writes the clipboard text into the numeric box passed as the parameter, but only when it
        /// parses as a decimal. The confirmation toast shows in every case, even when nothing was
        /// pasted.
        /// </summary>
        async void Paste(object obj)
        {
            if (Clipboard.HasText)
            {
                bool checkText = decimal.TryParse(await Clipboard.GetTextAsync(), out decimal textValue);
                if (checkText)
                {
                    if (obj is Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox numericTextBox)
                    {
                        numericTextBox.Value = textValue;
                    }

                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayToast("ተለጥፏል!");
            });
        }
        /// <summary>
        /// The parameter only gates the calculation; the interest itself comes from Principal. With
        /// Principal 10000, Year 2 and Month 6 the interest is 10000 × 0.09 × 2.5 = 2250, and
        /// TotalAmount is 12250.
        /// </summary>
        void CalculateInterest(object obj)
        {
            bool check = double.TryParse(obj?.ToString(), out double amount);

            // Bad or non-positive input shows the principal with no interest added.
            if (!check || amount <= 0)
            {
                TotalAmount = Principal;
                InterestAmount = 0;
                return;
            }

            // Dividing by 12.0 keeps months fractional; integer division would turn 6 months into
            // 0.
            InterestAmount = Principal * 0.09 * (Year + (Month / 12.0));

            TotalAmount = Principal + InterestAmount;
        }
        /// <summary>
        /// Tiered fee: a fixed base plus a rate on the excess over the tier's lower bound, with
        /// only the excess part rounded to cents away from zero. For example, 100000 gives 9000 +
        /// 50000 × 0.045 = 11250.
        /// </summary>
        void CalculateArbitrationAdministrativeFee(double amount)
        {
            // Flat minimum for amounts up to 50000.
            if (amount <= 50000)
            {
                ArbitrationAdministrativeFee = 9000;
            }

            else if (amount > 50000 && amount <= 150000)
            {
                ArbitrationAdministrativeFee = 9000 + Math.Round(((amount - 50000) * 0.045), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 150000 && amount <= 450000)
            {
                ArbitrationAdministrativeFee = 13500 + Math.Round(((amount - 150000) * 0.03015), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 450000 && amount <= 1350000)
            {
                ArbitrationAdministrativeFee = 22545 + Math.Round(((amount - 450000) * 0.0202), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 1350000 && amount <= 4050000)
            {
                ArbitrationAdministrativeFee = 40725 + Math.Round(((amount - 1350000) * 0.0135), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 4050000 && amount <= 8000000)
            {
                ArbitrationAdministrativeFee = 77268 + Math.Round(((amount - 4050000) * 0.0087), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 8000000 && amount <= 16000000)
            {
                ArbitrationAdministrativeFee = 111483 + Math.Round(((amount - 8000000) * 0.0053), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 16000000 && amount <= 32000000)
            {
                ArbitrationAdministrativeFee = 152753 + Math.Round(((amount - 16000000) * 0.0031), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 32000000 && amount <= 64000000)
            {
                ArbitrationAdministrativeFee = 202787 + Math.Round(((amount - 32000000) * 0.0017), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 64000000 && amount <= 128000000)
            {
                ArbitrationAdministrativeFee = 256724 + Math.Round(((amount - 64000000) * 0.0009), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 128000000 && amount <= 256000000)
            {
                ArbitrationAdministrativeFee = 312818 + Math.Round(((amount - 128000000) * 0.0004), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 256000000 && amount <= 512000000)
            {
                ArbitrationAdministrativeFee = 367791 + Math.Round(((amount - 256000000) * 0.0002), 2, MidpointRounding.AwayFromZero);
            }

            else
            {
                // Above 512000000 the rate stays at the previous tier's 0.0002, on a higher base.
                ArbitrationAdministrativeFee = 418366 + Math.Round(((amount - 512000000) * 0.0002), 2, MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// Uses the same tier scheme as the administrative fee, with its own bases and rates. For
        /// example, 200000 gives 23500 + 50000 × 0.065 = 26750.
        /// </summary>
        void CalculateArbitratorsFee(double amount)
        {
            if (amount <= 50000)
            {
                ArbitratorsFee = 13500;
            }

            else if (amount > 50000 && amount <= 150000)
            {
                ArbitratorsFee = 13500 + Math.Round(((amount - 50000) * 0.10), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 150000 && amount <= 450000)
            {
                ArbitratorsFee = 23500 + Math.Round(((amount - 150000) * 0.065), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 450000 && amount <= 1350000)
            {
                ArbitratorsFee = 43000 + Math.Round(((amount - 450000) * 0.0423), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 1350000 && amount <= 4050000)
            {
                ArbitratorsFee = 81025 + Math.Round(((amount - 1350000) * 0.0266), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 4050000 && amount <= 8000000)
            {
                ArbitratorsFee = 152892 + Math.Round(((amount - 4050000) * 0.0168), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 8000000 && amount <= 16000000)
            {
                ArbitratorsFee = 219130 + Math.Round(((amount - 8000000) * 0.0102), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 16000000 && amount <= 32000000)
            {
                ArbitratorsFee = 300962 + Math.Round(((amount - 16000000) * 0.0062), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 32000000 && amount <= 64000000)
            {
                ArbitratorsFee = 400798 + Math.Round(((amount - 32000000) * 0.0037), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 64000000 && amount <= 128000000)
            {
                ArbitratorsFee = 518605 + Math.Round(((amount - 64000000) * 0.0021), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 128000000 && amount <= 256000000)
            {
                ArbitratorsFee = 652905 + Math.Round(((amount - 128000000) * 0.0012), 2, MidpointRounding.AwayFromZero);
            }

            else if (amount > 256000000 && amount <= 512000000)
            {
                ArbitratorsFee = 800634 + Math.Round(((amount - 256000000) * 0.00066), 2, MidpointRounding.AwayFromZero);
            }

            else
            {
                ArbitratorsFee = 968363 + Math.Round(((amount - 512000000) * 0.0006), 2, MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// Court fee by steps: Math.Ceiling counts any started step as a whole one. So 105 gives 5
        /// + 1 × 2.5 = 7.5, and 35 gives 4 × 0.5 = 2.
        /// </summary>
        void CalculateJudgePaymentAmount(double amount)
        {
            if (amount <= 100)
            {
                JudgePaymentAmount = Math.Ceiling(amount / 10) * 0.5;
            }

            else if (amount > 100 && amount <= 1000)
            {
                JudgePaymentAmount = 5 + Math.Ceiling((amount - 100) / 50) * 2.5;
            }

            else if (amount > 1000 && amount <= 10000)
            {
                JudgePaymentAmount = 50 + Math.Ceiling((amount - 1000) / 100) * 4.0;
            }

            else if (amount > 10000 && amount <= 50000)
            {
                JudgePaymentAmount = 410 + Math.Ceiling((amount - 10000) / 250) * 9.0;
            }

            else if (amount > 50000 && amount <= 100000)
            {
                JudgePaymentAmount = 1850 + Math.Ceiling((amount - 50000) / 500) * 15.0;
            }

            else if (amount > 100000 && amount <= 200000)
            {
                // This tier counts steps of 100 at 1.5 each. At 200000 it reaches 3350 + 1000 ×
                // 1.5 = 4850, the base of the last tier.
                JudgePaymentAmount = 3350 + Math.Ceiling((amount - 100000) / 100) * 1.5;
            }

            else
            {
                // Past 200000 the fee grows by 1 per 100 without step rounding, kept to two
                // decimals; 250000 gives 5350.
                JudgePaymentAmount = Math.Round((4850 + ((amount - 200000) / 100)), 2);
            }
        }
        /// <summary>
        /// Opens the menu of the first FlyoutPage on the main navigation stack.
        /// </summary>
        void ShowMaster()
        {
            foreach (Page page in Application.Current.MainPage.Navigation.NavigationStack)
            {
                if (page is FlyoutPage flyoutPage)
                {
                    flyoutPage.IsPresented = true;
                    break;
                }
            }
        }

        public Command MasterCommand { get; set; }
        /// <summary>
        /// The setter also announces AppealJudgePaymentAmount, which has no field of its own and is
        /// derived from this value, so bindings to the appeal fee refresh too.
        /// </summary>
        public double JudgePaymentAmount
        {
            get => judgePaymentAmount; set
            {
                SetProperty(ref judgePaymentAmount, value);
                OnPropertyChanged("AppealJudgePaymentAmount");
            }
        }
        /// <summary>
        /// Half the court fee: a court fee of 770 gives 385.
        /// </summary>
        public double AppealJudgePaymentAmount { get => JudgePaymentAmount / 2.0; }
        public double LawyerPaymentAmount { get => lawyerPaymentAmount; set => SetProperty(ref lawyerPaymentAmount, value); }
        public double ArbitratorsFee { get => arbitratorsFee; set => SetProperty(ref arbitratorsFee, value); }

        public double ArbitrationAdministrativeFee { get => arbitrationAdministrativeFee; set => SetProperty(ref arbitrationAdministrativeFee, value); }
        public double Amount { get => amount; set => SetProperty(ref amount, value); }
        public double Principal { get => principal; set => SetProperty(ref principal, value); }
        public double InterestAmount { get => interestAmount; set => SetProperty(ref interestAmount, value); }
        /// <summary>
        /// Only CalculateInterest writes the total, through the private setter.
        /// </summary>
        public double TotalAmount { get => totalAmount; private set => SetProperty(ref totalAmount, value); }
        public int Year { get => year; set => SetProperty(ref year, value); }
        public int Month { get => month; set => SetProperty(ref month, value); }
    }
}
