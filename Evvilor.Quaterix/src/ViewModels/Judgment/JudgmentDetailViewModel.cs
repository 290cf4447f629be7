/*
 * Shows one judgment as a single HTML page in a web view. The constructor receives a list item as
 * the skeleton. LoadJudgment fetches that item's detail rows when they are missing, fills the
 * judgment template's placeholders, and renders the detail tree through the recursive
 * GetHTMLJudgmentDetails into Html. Menu commands switch the popup flags. The bookmark command
 * toggles the stored bookmark, with a limit of five when adding. IsBusy is set and cleared around
 * each asynchronous action on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Evvilor.Quaterix.Common;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Judgment
{
	public class JudgmentDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// The judgment passed to the constructor. LoadJudgment copies fetched details onto it and
        /// then assigns it to Judgment, so after a load both refer to the same object.
        /// </summary>
        private Models.Judgment skeletonJudgment;
        private bool canShowPopup;
        private bool canShowMoreMenuPopup;
        private bool canShowFontSizePopup;

        public Models.Judgment SkeletonJudgment => skeletonJudgment;

        private string judgmentTitle;
        private Models.Judgment judgment;
        private HtmlWebViewSource html;
        public bool CanShowPopup
        {
            get => canShowPopup;
            set => SetProperty(ref canShowPopup, value);
        }

        public bool CanShowMoreMenuPopup
        {
            get => canShowMoreMenuPopup;
            set => SetProperty(ref canShowMoreMenuPopup, value);
        }

        public bool CanShowFontSizePopup
        {
            get => canShowFontSizePopup;
            set => SetProperty(ref canShowFontSizePopup, value);
        }

        public string JudgmentTitle
        {
            get => judgmentTitle;
            set => SetProperty(ref judgmentTitle, value);
        }

        public Models.Judgment Judgment
        {
            get => judgment;
            set => SetProperty(ref judgment, value);
        }

        /// <summary>
        /// Assigned only by LoadJudgment; while it is null or empty, LoadJudgment rebuilds the
        /// page.
        /// </summary>
        public HtmlWebViewSource Html
        {
            get => html;
            private set => SetProperty(ref html, value);
        }

        public Command BackCommand { get; set; }

        public Command MoreCommand { get; set; }

        public Command ShareCommand { get; set; }

        public Command BookmarkCommand { get; set; }

        public Command FontSizeSliderMenuCommand { get; set; }

        public Command LoadCommand { get; set; }



        /// <summary>
        /// On a phone the title holds only the cassation file number; other idioms also add the
        /// short description. Judgment is set here only when details are already present, which
        /// lets LoadJudgment skip the fetch.
        /// </summary>
        public JudgmentDetailViewModel(Models.Judgment judgment = null)
        {
            Title = Device.Idiom != TargetIdiom.Phone ? $"{judgment?.CassationFileNo} - {judgment?.ShortDescription}" : $"{judgment?.CassationFileNo}";
            JudgmentTitle = $"{judgment?.CassationFileNo} - {judgment?.ShortDescription}";
            skeletonJudgment = judgment;

            BackCommand = new Command(BackToMaster);
            MoreCommand = new Command(MoreMenuButtonClicked);
            ShareCommand = new Command(ShareButtonClicked);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            FontSizeSliderMenuCommand = new Command(FontSizeButtonClicked);
            LoadCommand = new Command(LoadJudgment);

            if (skeletonJudgment?.JudgmentDetails != null)
            {
                Judgment = judgment;
            }
        }


        /// <summary>
        /// Both stages are skipped when their result already exists, so a repeat call, such as the
        /// retry from the error view, redoes only what is missing.
        /// </summary>
        public async void LoadJudgment(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            try
            {
                if (Judgment == null || Judgment.JudgmentDetails == null)
                {
                    // Only the detail rows are taken from the fetched record; the skeleton's own
                    // listed fields are kept.
                    Models.Judgment judgmentWithDetail = await JudgmentDataStore.GetAsync(skeletonJudgment.JudgmentId, "AM");
                    skeletonJudgment.JudgmentDetails = judgmentWithDetail.JudgmentDetails;

                    Judgment = skeletonJudgment;
                }

                if (Html == null || string.IsNullOrEmpty(Html.Html))
                {
                    // Template substitution and the recursive section rendering run off the UI
                    // thread; the bound Html is set on it.
                    await Task.Run(() =>
                    {
                        // All header placeholders are filled first; [CONTENT] is left in place
                        // until the section markup is ready.
                        var htmlBuilder = new StringBuilder(ApplicationConstants.HTML_TEMPLATE_JUDGMENTS);

                        htmlBuilder = htmlBuilder.Replace("[TITLE]", $"{Judgment.ShortDescription}")
                            .Replace("[CATEGORY]", Judgment.JudgmentCategory.CategoryName)
                            .Replace("[DATE]", $"{Judgment.JudgmentDate}")
                            .Replace("[JUSTICES]", string.Join("<br />", Judgment.Justices))
                            .Replace("[APPLICANTS]", string.Join("<br />", Judgment.Applicants))
                            .Replace("[RESPONDANTS]", string.Join("<br />", Judgment.Respondants))
                            .Replace("[PAGENO]", string.Join("<br />", Judgment.PageNo))
                            .Replace("[VolumeName]", string.Join("<br />", Judgment.Volume.VolumeName))
                            .Replace("[MINUTESTOREAD]", string.Join("<br />", Judgment.MinutesToRead));

                        // Only rows with no parent are roots; GetHTMLJudgmentDetails finds the
                        // children of each root by parent id.
                        var htmlSections = Judgment.JudgmentDetails.Where(ld => !ld.ParentJudgmentDetailId.HasValue).OrderBy(ld => ld.DisplayOrder);

                        var htmlSectionBuilder = new StringBuilder(GetHTMLJudgmentDetails(htmlSections));

                        Device.BeginInvokeOnMainThread(() => Html = new HtmlWebViewSource
                        {
                            Html = htmlBuilder.Replace("[CONTENT]", htmlSectionBuilder.ToString()).ToString()
                        });
                    });

                    IsEmptyMessageVisible = false;
                }
            }
            catch (Exception ex)
            {
                // With no details to show, the full error view replaces the page and its retry
                // calls LoadJudgment again; if details are already shown, only a toast appears.
                if (skeletonJudgment.JudgmentDetails == null || skeletonJudgment.JudgmentDetails.Count == 0)
                {
                    IsEmptyMessageVisible = true;
                    Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SomethingWentWrong : ErrorAndEmptyType.NoInternetConnection, LoadJudgment);
                }
                else
                {
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }
            }
            // Reached after both success and a caught failure, because the catch block does not
            // rethrow.
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        async void BackToMaster()
        {
            PageService pageService = new PageService();
            await pageService.PopAsync();
        }

        void MoreMenuButtonClicked()
        {
            // The menu opens only when no load is running and no empty or error view is showing.
            CanShowMoreMenuPopup = !IsBusy && !IsEmptyMessageVisible;
        }

        /// <summary>
        /// Adding is refused once five bookmarks are stored; removing is always allowed.
        /// </summary>
        async void BookmarkButtonClicked()
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            CanShowMoreMenuPopup = false;

            var isMaxReached = !judgment.IsBookmarked && await JudgmentBookmarkDataStore.GetCountAsync() >= 5;
            if (isMaxReached)
            {
                await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ከአምስት ውሳኔዎች በላይ ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
                return;
            }

            // The flag is flipped first, and the branch below reads the new value to choose
            // between add and delete; a failed store call turns it back.
            judgment.IsBookmarked = !judgment.IsBookmarked;

            try
            {
                if (judgment.IsBookmarked)
                {
                    await JudgmentBookmarkDataStore.AddAsync(judgment);
                    DisplayToast("የሰበር ውሳኔው ዕልባት (Bookmark) ተደርጓል!");
                }
                else
                {
                    await JudgmentBookmarkDataStore.DeleteAsync(judgment.JudgmentId);
                    // Listeners are told once the delete has been stored.
                    MessagingCenter.Send(Application.Current, "OnRemovedFromBookmark", judgment);
                    DisplayToast("የሰበር ውሳኔው ዕልባት (Bookmark) ተወግዷል!");
                }
            }
            catch
            {
                // Restores the flag so it matches the store again after AddAsync or DeleteAsync
                // fails.
                judgment.IsBookmarked = !judgment.IsBookmarked;
                DisplayToast("ምን እንደ ሆነ እርግጠኛ አይደለንም ፣ ግን አንድ ስህተት እንደተከሰተ እናውቃለን!");
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// The more menu is closed before the font popup opens, so only one popup is shown at a
        /// time.
        /// </summary>
        void FontSizeButtonClicked(object obj)
        {
            CanShowMoreMenuPopup = false;

            CanShowFontSizePopup = true;
        }

        async void ShareButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            CanShowMoreMenuPopup = false;

            // Shares the combined file number and description title together with the judgment id.
            await Share(JudgmentTitle, skeletonJudgment.JudgmentId, false);

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Matches an enumerator of one to three characters at the start of the text, written as
        /// "(x) ", "x. " or "x/ ". For example, "(a) Facts" matches "(a) ", and an OrderNo prefix
        /// such as "3. " matches as well.
        /// </summary>
        static readonly Regex numberRegex = new Regex(@"^\(.{1,3}\) |^.{1,3}\. |^.{1,3}/ ");

        /// <summary>
        /// Renders the given rows, ordered by DisplayOrder, as list items and recurses into each
        /// row's children. Each item is appended with placeholders that are resolved in the same
        /// pass, so the Replace calls over the whole buffer only change the newest item. Headings
        /// recurse at level 0; other rows that have children pass their own level plus one.
        /// </summary>
        string GetHTMLJudgmentDetails(IEnumerable<JudgmentDetail> rootJudgmentDetails, int indentation = 0)
        {
            var sb = new StringBuilder();

            var childIndentation = 0;

            foreach (var judgmentDetail in rootJudgmentDetails.OrderBy(rjd => rjd.DisplayOrder))
            {
                // Each text gets a "OrderNo. " prefix when OrderNo is set: OrderNo "3" and
                // Description "Ruling" give "3. Ruling".
                var displayTitle = string.Empty;
                var displayDescription = string.Empty;
                var itemIndentation = indentation;
                if (!string.IsNullOrEmpty(judgmentDetail.Title))
                {
                    // For headings, displayTitle fills the number slot and displayDescription
                    // fills the text slot below it, separated by a line break.
                    displayTitle = (!string.IsNullOrEmpty(judgmentDetail.OrderNo) ? $"{judgmentDetail.OrderNo}. " : string.Empty) + judgmentDetail.Title;
                }

                if (!string.IsNullOrEmpty(judgmentDetail.Description))
                {
                    displayDescription = (!string.IsNullOrEmpty(judgmentDetail.OrderNo) ? $"{judgmentDetail.OrderNo}. " : string.Empty) + judgmentDetail.Description;
                }

                if (judgmentDetail.JudgmentDetailType == JudgmentDetailType.Heading)
                {
                    sb = sb.Append($"<li id=\"judgmentdetail_{judgmentDetail.JudgmentDetailId}\" class=\"heading\">[HEADINGNUMBER]<br />[HEADINGTITLE]</li><ul>[HEADINGCHILDREN]</ul>");

                }
                else if (!judgmentDetail.ParentJudgmentDetailId.HasValue)
                {
                    sb = sb.Append($"<li>[HEADINGDETAIL]<ul>[HEADINGDETAILCHILDREN]</ul></li>");
                }
                else
                {
                    // An enumerated child at level 0 moves itself one level in; plain siblings
                    // stay where they are.
                    if (indentation == 0 && numberRegex.IsMatch(displayDescription))
                    {
                        itemIndentation++;
                    }

                    if (itemIndentation > 0)
                    {
                        // Each level adds 29 px: level 1 gives 29 px and level 2 gives 58 px.
                        var margin = itemIndentation * 29;
                        sb = sb.Append($"<li class=\"indented\" style=\"margin-left: {margin}px\" data-numbering=\"[HEADINGNUMBER] \">[HEADINGTITLE]</li>");
                    }
                    else
                    {
                        sb = sb.Append($"<li data-numbering=\"[HEADINGNUMBER] \">[HEADINGTITLE]</li>");
                    }
                }

                if (judgmentDetail.JudgmentDetailType == JudgmentDetailType.Heading)
                {
                    sb.Replace("[HEADINGNUMBER]", displayTitle ?? "");
                    sb.Replace("[HEADINGTITLE]", displayDescription ?? "");
                }
                else
                {
                    // The enumerator goes into data-numbering and the rest of the text is trimmed.
                    // For example, "3. Ruling" gives "3. " and "Ruling"; text with no enumerator
                    // gives an empty number.
                    sb.Replace("[HEADINGNUMBER]", numberRegex.Match(displayDescription).Value);
                    sb.Replace("[HEADINGTITLE]", numberRegex.Replace(displayDescription ?? "", string.Empty).Trim());
                    sb.Replace("[HEADINGDETAIL]", displayDescription ?? "");
                }

                // Children are looked up in the full Judgment.JudgmentDetails by parent id, so
                // rendering depends on Judgment already being set.
                var subJudgmentDetails = Judgment.JudgmentDetails.Where(ld => ld.ParentJudgmentDetailId == judgmentDetail.JudgmentDetailId);
                if (subJudgmentDetails.Count() != 0)
                {
                    if (judgmentDetail.JudgmentDetailType == JudgmentDetailType.Heading)
                    {
                        if (sb.ToString().Contains("[HEADINGCHILDREN]"))
                        {
                            sb.Replace("[HEADINGCHILDREN]", GetHTMLJudgmentDetails(subJudgmentDetails));
                        }
                        else
                        {
                            sb.Append(GetHTMLJudgmentDetails(subJudgmentDetails));
                        }
                    }
                    else
                    {

                        // A root row keeps its children inside its own nested list only when one
                        // child is a heading with DisplayOrder 1. Otherwise the empty list is
                        // dropped and the children follow as siblings, one level further in.
                        childIndentation = itemIndentation + 1;
                        if (subJudgmentDetails.Count(cld => cld.JudgmentDetailType == JudgmentDetailType.Heading && cld.DisplayOrder == 1) > 0 && sb.ToString().Contains("[HEADINGDETAILCHILDREN]"))
                        {
                            sb.Replace("[HEADINGDETAILCHILDREN]", GetHTMLJudgmentDetails(subJudgmentDetails));
                        }
                        else
                        {
                            sb.Replace("<ul>[HEADINGDETAILCHILDREN]</ul>", string.Empty);
                            sb.Append(GetHTMLJudgmentDetails(subJudgmentDetails, childIndentation));
                        }
                    }
                }
                else
                {
                    // A row with no children loses its empty nested list.
                    sb.Replace("<ul>[HEADINGCHILDREN]</ul>", string.Empty);
                    sb.Replace("<ul>[HEADINGDETAILCHILDREN]</ul>", string.Empty);
                }
            }

            // Footnote matches become info-icon links and reference matches become text links.
            // Both call invokeCSCode with capture groups joined by "||"; the footnote link leaves
            // the first group empty.
            return ApplicationConstants.ReferenceRegex.Replace(
                ApplicationConstants.FootnoteRegex.Replace(sb.ToString(), " <a href=\"javascript: invokeCSCode('||$3')\"><sup>&#9432;</sup></a>")
                , " <a href=\"javascript: invokeCSCode('$2||$3')\">$2</a>");
        }
    }
}
