using System;
using System.Net.Http;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.ViewModels;
using Xamarin.Forms;

namespace Evvilor.Quaterix.Views.Judgment
{
    public partial class JudgmentDetailPage : ContentPage
    {
        void gv(string data)
        {
        	// Expects "title||body"; an empty title falls back to a default heading, and input
        	// without "||" makes result[1] throw.
        	string[] result = data.Split(new string[] { "||"}, StringSplitOptions.None);

            DisplayAlert(string.IsNullOrEmpty(result[0]) ? "የግርጌ ማስታወሻ" : result[0], result[1], "እሺ");
        }
    }
}
