using System;
using Syncfusion.XForms.PopupLayout;
using Evvilor.Quaterix.ApiEngine;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Resources;
using Evvilor.Quaterix.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Law
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LawDetailPage
    {
        public LawDetailPage()
        {
            InitializeComponent();
        }

        void gs(string data)
        {
            // The data is expected as title, "||", then text; without a "||" the second element is
            // missing and indexing it throws.
            var splitted = data.Split(new string[] { "||" }, StringSplitOptions.None);
            // An empty title falls back to a fixed heading.
            DisplayAlert(String.IsNullOrEmpty(splitted[0]) ? "የግርጌ ማስታወሻ" : splitted[0], splitted[1], "እሺ");
        }
    }
}
