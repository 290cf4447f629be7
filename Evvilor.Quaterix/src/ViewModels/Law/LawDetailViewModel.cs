/*
 * Shows one law as styled HTML in a web view, with a table of contents, bookmarking, sharing and a
 * font-size popup. The constructor takes a partly filled law, sets the titles and creates the
 * commands. LoadLaw fetches the law's details when they are missing, fills an HTML template and
 * renders the detail tree through the recursive GetHTMLLawDetails. The table of contents and the
 * bookmark action read the same Law object, so they expect LoadLaw to have succeeded. IsBusy and
 * IsEmptyMessageVisible decide whether the menu and the table of contents may open.
 */
using MonkeyCache;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Law
{
    public class LawDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Matches a number marker of one to three characters at the start of a text, followed by a
        /// space: forms like "(a) ", "12. " or "3/ ". For "12. Scope" the match is "12. " and the
        /// rest is "Scope". The marker is used both to split off a number and to decide
        /// indentation.
        /// </summary>
        readonly Regex numberRegex = new Regex(@"^\(.{1,3}\) |^.{1,3}\. |^.{1,3}/ ");
        /// <summary>
        /// Holds the law given to the constructor. LoadLaw copies the fetched details onto it and
        /// assigns it to Law, so after a load both refer to the same object. Share also uses its
        /// LawId.
        /// </summary>
        private Models.Law skeletonLaw;
        private bool canShowMoreMenuPopup;
        private bool canShowFontSizePopup;
        private bool canShowPopup;
        private string lawTitle;
        private Models.Law law;
        private HtmlWebViewSource html;
        public Models.Law SkeletonLaw => skeletonLaw;
        /// <summary>
        /// Set by the more-menu command and cleared again by every action started from that menu.
        /// </summary>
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
        public bool CanShowPopup
        {
            get => canShowPopup;
            set => SetProperty(ref canShowPopup, value);
        }
        public string LawTitle
        {
            get => lawTitle;
            set => SetProperty(ref lawTitle, value);
        }
        public Models.Law Law
        {
            get => law;
            set => SetProperty(ref law, value);
        }
        /// <summary>
        /// Only LoadLaw sets this, on the main thread. Once it holds non-empty HTML, later LoadLaw
        /// calls skip the rebuild.
        /// </summary>
        public HtmlWebViewSource Html
        {
            get => html;
            private set => SetProperty(ref html, value);
        }
        public Command MoreCommand { get; set; }
        public Command ShareCommand { get; set; }
        /// <summary>
        /// Without a law the view model is still made, with empty titles; loading needs a law.
        /// </summary>
        public LawDetailViewModel(Models.Law law = null)
        {
            // On phones the page title is just the law number. On other devices it is "LawNo -
            // Title". With no law, interpolating nulls gives the text " - " here and in LawTitle.
            this.Title = Device.Idiom != TargetIdiom.Phone ? $"{law?.LawNo} - {law?.Title}" : law?.LawNo;
            this.LawTitle = $"{law?.LawNo} - {law?.Title}";

            this.skeletonLaw = law;

            BackCommand = new Command(BackToMaster);
            TableOfContentsCommand = new Command(GoToPositionFilter);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            FontSizeSliderMenuCommand = new Command(FontSizeButtonClicked);
            LoadCommand = new Command(LoadLaw);
            MoreCommand = new Command(MoreMenuButtonClicked);
            ShareCommand = new Command(ShareButtonClicked);

            // Law is set only when details already exist, so LoadLaw can skip the fetch. Otherwise
            // Law stays null, and LoadLaw fetches and fills it.
            if (skeletonLaw?.LawDetails != null)
            {
                Law = law;
            }
        }

        /// <summary>
        /// Is async void, so callers cannot await it. Every exception is caught inside, and IsBusy
        /// is always cleared at the end. skeletonLaw must not be null.
        /// </summary>
        public async void LoadLaw(object obj)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });
            try
            {
                if (Law == null || Law.LawDetails == null)
                {
                    // Fetches the full law by id. The fixed second argument "AM" is passed through
                    // unchanged.
                    Models.Law law = await DataStore.GetAsync(skeletonLaw.LawId, "AM");
                    // Only the details are taken from the fetched law. Every other field shown on
                    // the page comes from the skeleton law.
                    skeletonLaw.LawDetails = law.LawDetails;
                    this.Law = skeletonLaw;
                }

                if (Html == null || string.IsNullOrEmpty(Html.Html))
                {
                    // The HTML is built off the main thread because the recursive build scans
                    // every law detail for each node; the bound Html is set on the main thread.
                    await Task.Run(() =>
                    {
                        StringBuilder htmlBuilder = new StringBuilder(Common.ApplicationConstants.HTML_TEMPLATE_LAWS);

                        // Fills the template's fixed placeholders. The title gets an info link
                        // only when AdditionalInformation is non-empty, and the link passes a
                        // label and the text to invokeCSCode, separated by "||". Law.Category must
                        // not be null.
                        htmlBuilder = htmlBuilder
                            .Replace("[TITLE]", Title +
                                (!string.IsNullOrEmpty(Law.AdditionalInformation) ?
                                    $" <a href=\"javascript: invokeCSCode('ተጨማሪ መረጃ||[ADDITIONALINFORMATION]')\"><sup>&#9432;</sup></a>".Replace("[ADDITIONALINFORMATION]", Law.AdditionalInformation) : String.Empty))
                            .Replace("[CATEGORY]", Law.Category.CategoryName)
                            .Replace("[YEAR]", Law.Year.ToString())
                            .Replace("[MINUTESTOREAD]", Law.MinutesToRead.ToString());
                        // Only details without a parent are passed as roots. Their children are
                        // found inside GetHTMLLawDetails by scanning Law.LawDetails.
                        StringBuilder htmlContentBuilder = new StringBuilder(GetHTMLLawDetails(Law.LawDetails.Where(ld => !ld.ParentLawDetailId.HasValue).OrderBy(ld => ld.DisplayOrder)));

                        // The [CONTENT] replacement and the Html assignment run together in the
                        // queued main-thread callback.
                        Device.BeginInvokeOnMainThread(() => Html = new HtmlWebViewSource
                        {
                            Html = htmlBuilder.Replace("[CONTENT]", htmlContentBuilder.ToString()).ToString() 
                        });
                    });
                    // The Html assignment was only queued, so it may land after this line runs.
                    IsEmptyMessageVisible = false;
                }
            }
            catch (Exception ex)
            {
                // When no details were ever loaded, there is nothing to show, so the page switches
                // to an error view whose retry calls LoadLaw again. Otherwise the loaded content
                // stays visible and only a toast reports the failure.
                if (skeletonLaw.LawDetails == null || skeletonLaw.LawDetails.Count == 0)
                {
                    IsEmptyMessageVisible = true;
                    Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SomethingWentWrong : ErrorAndEmptyType.NoInternetConnection, LoadLaw);
                }
                else
                {
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }

        public Command BackCommand { get; set; }
        public Command BookmarkCommand { get; set; }
        public Command FontSizeSliderMenuCommand { get; set; }
        public Command TableOfContentsCommand { get; set; }
        public Command LoadCommand { get; set; }

        /// <summary>
        /// Pops the current page through a newly created PageService.
        /// </summary>
        async void BackToMaster()
        {
            PageService pageService = new PageService();
            await pageService.PopAsync();
        }

        void MoreMenuButtonClicked()
        {
            // The menu only opens when no load is running and no error view is shown.
            this.CanShowMoreMenuPopup = !IsBusy && !IsEmptyMessageVisible;
        }

        async void ShareButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            // The menu is closed before sharing begins, and IsBusy stays set until Share
            // completes.
            this.CanShowMoreMenuPopup = false;

            await Share(LawTitle, skeletonLaw.LawId, true);

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// obj must be the WebView, because it is cast to one for scrolling. The entries are
        /// indented with tabs by depth. A section holding a chapter with an article gives "S",
        /// "\tC", "\t\tA". Under a section that has chapters, only the chapters and their articles
        /// are listed.
        /// </summary>
        private async void GoToPositionFilter(object obj)
        {
            if (IsBusy || IsEmptyMessageVisible)
            {
                return;
            }

            this.CanShowMoreMenuPopup = false;

            List<string> filterStrings = new List<string>();

            if (Law.LawDetails.Any(ld => ld.LawDetailType == Models.LawDetailType.Section))
            {
                foreach (var section in Law.LawDetails.Where(ld => ld.LawDetailType == Models.LawDetailType.Section).OrderBy(ld => ld.DisplayOrder))
                {
                    filterStrings.Add(section.DisplayTitle ?? "");

                    if (Law.LawDetails.Any(ld => ld.ParentLawDetailId == section.LawDetailId && ld.LawDetailType == Models.LawDetailType.Chapter))
                    {
                        foreach (var chapter in Law.LawDetails.Where(ld => ld.ParentLawDetailId == section.LawDetailId && ld.LawDetailType == Models.LawDetailType.Chapter).OrderBy(ld => ld.DisplayOrder))
                        {
                            filterStrings.Add("\t" + chapter.DisplayTitle);

                            foreach (var lawDetail in Law.LawDetails.Where(ld => ld.ParentLawDetailId == chapter.LawDetailId && ld.LawDetailType == Models.LawDetailType.Article).OrderBy(ld => ld.DisplayOrder))
                            {
                                filterStrings.Add("\t\t" + lawDetail.DisplayTitle);
                            }
                        }
                    }
                    else
                    {
                        foreach (var lawDetail in Law.LawDetails.Where(ld => ld.ParentLawDetailId == section.LawDetailId && ld.LawDetailType == Models.LawDetailType.Article).OrderBy(ld => ld.DisplayOrder))
                        {
                            filterStrings.Add("\t" + lawDetail.DisplayTitle);
                        };
                    }
                }
            }
            else if (Law.LawDetails.Any(ld => ld.LawDetailType == Models.LawDetailType.Chapter))
            {
                foreach (var chapter in Law.LawDetails.Where(ld => ld.LawDetailType == Models.LawDetailType.Chapter).OrderBy(ld => ld.DisplayOrder))
                {
                    filterStrings.Add(chapter.DisplayTitle ?? "");

                    foreach (var lawDetail in Law.LawDetails.Where(ld => ld.ParentLawDetailId == chapter.LawDetailId && ld.LawDetailType == Models.LawDetailType.Article).OrderBy(ld => ld.DisplayOrder))
                    {
                        filterStrings.Add("\t" + lawDetail.DisplayTitle);
                    }
                }
            }
            else
            {
                foreach (var lawDetail in Law.LawDetails.Where(ld => ld.LawDetailType == Models.LawDetailType.Article).OrderBy(ld => ld.DisplayOrder))
                {
                    filterStrings.Add(lawDetail.DisplayTitle ?? "");
                }
            }

            // The action sheet shows the entries in the order built above, with a title and a
            // cancel button.
            var chosenItem = await App.Current.MainPage.DisplayActionSheet("ማውጫ", "ተው", null, filterStrings.ToArray());

            if (!String.IsNullOrEmpty(chosenItem))
            {
                // Trimming removes the tab indentation before matching on DisplayTitle. With
                // duplicate titles the first detail found is used. When no title matches, as with
                // the cancel text, nothing scrolls.
                var lawDetail = Law.LawDetails.FirstOrDefault(ld => ld.DisplayTitle == chosenItem.Trim());
                // Scrolls to the element id "lawdetail_{id}". GetHTMLLawDetails emits that id only
                // for sections, chapters and articles.
                if (lawDetail != null)
                {
                    ((Xamarin.Forms.WebView)obj).Eval($"document.getElementById(\"lawdetail_{lawDetail.LawDetailId}\").scrollIntoView({{behavior: 'smooth' }})");
                }
            }
        }

        /// <summary>
        /// Codified laws are refused in every case. The store call follows only when the law is not
        /// codified and the bookmark limit allows it. Uses the law field, which after loading is
        /// the same object as skeletonLaw. law.Category must not be null.
        /// </summary>
        async void BookmarkButtonClicked()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            this.CanShowMoreMenuPopup = false;

            if (law.Category.IsCodifiedLaw)
            {
                await App.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ኮዶችን/የሕግ መጻሕፍቶችን ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
            }
            else if (!law.IsBookmarked && await BookmarkDataStore.GetCountAsync() >= 5)
            {
                // The limit of five is checked only when adding a bookmark. Removing one is always
                // allowed, because an already bookmarked law skips this check.
                await App.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ከአምስት ሕጎች በላይ ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
            }
            else
            {
                // The flag is flipped before the store call. If the store call fails, the toast
                // reports it and the flag goes back to what the store holds.
                law.IsBookmarked = !law.IsBookmarked;

                try
                {

                    if (law.IsBookmarked)
                    {
                        await BookmarkDataStore.AddAsync(law);
                        DisplayToast("ህጉ ዕልባት (Bookmark) ተደርጓል!");
                    }
                    else
                    {
                        await BookmarkDataStore.DeleteAsync(law.LawId);
                        // Listeners are told about a removal once the delete has been stored.
                        MessagingCenter.Send(Xamarin.Forms.Application.Current, "OnRemovedFromBookmark", law);
                        DisplayToast("የህጉ ዕልባት (Bookmark) ተወግዷል!");
                    }
                }
                catch
                {
                    law.IsBookmarked = !law.IsBookmarked;
                    DisplayToast("ምን እንደ ሆነ እርግጠኛ አይደለንም ፣ ግን አንድ ስህተት እንደተከሰተ እናውቃለን!");
                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// Closes the more menu and opens the font-size popup in its place.
        /// </summary>
        void FontSizeButtonClicked(object obj)
        {
            this.CanShowMoreMenuPopup = false;
            this.CanShowFontSizePopup = true;
        }

        /// <summary>
        /// For each detail, ordered by DisplayOrder, appends a list-item template with
        /// placeholders, fills them, then renders the children recursively. The children are either
        /// put into the item's nested list or appended after it. indentation adds 29px of left
        /// margin per level to items of other types. The footnote and reference replacements at the
        /// end run at every level of the recursion, including over nested output.
        /// </summary>
        string GetHTMLLawDetails(IEnumerable<Models.LawDetail> rootLawDetails, int indentation = 0)
        {
            StringBuilder htmlBuilder = new StringBuilder();
            // Assigned only in the default case below. It passes the next indentation level to the
            // children that are appended after the item.
            var step = 0;

            foreach (var lawDetail in rootLawDetails.OrderBy(rld => rld.DisplayOrder))
            {
                var displayTitle = string.Empty;
                var displayDescription = string.Empty;
                var itemIndentation = indentation;
                var additionalInformation = !string.IsNullOrEmpty(lawDetail.AdditionalInformation) ?
                                    $" <a href=\"javascript: invokeCSCode('ተጨማሪ መረጃ||[ADDITIONALINFORMATION]')\"><sup>&#9432;</sup></a>".Replace("[ADDITIONALINFORMATION]", lawDetail.AdditionalInformation) : String.Empty;

                if (!string.IsNullOrEmpty(lawDetail.Title))
                {
                    // The order number is prefixed with ". ". An OrderNo of "3" and a Title of
                    // "Definitions" give "3. Definitions". For an article, numberRegex then splits
                    // this into "3. " and "Definitions".
                    displayTitle = (!string.IsNullOrEmpty(lawDetail.OrderNo) ? lawDetail.OrderNo + ". " : string.Empty) + lawDetail.Title;
                }

                if (!string.IsNullOrEmpty(lawDetail.Description))
                {
                    displayDescription = (!string.IsNullOrEmpty(lawDetail.OrderNo) ? lawDetail.OrderNo + ". " : string.Empty) + lawDetail.Description;
                }

                switch (lawDetail.LawDetailType)
                {
                    case Models.LawDetailType.Section:
                        // A section with chapters gets no nested list. Its chapters are appended
                        // after it at the same list level. A section without chapters nests its
                        // children inside a list.
                        if (Law.LawDetails.Any(ld => ld.ParentLawDetailId == lawDetail.LawDetailId && ld.LawDetailType == Models.LawDetailType.Chapter))
                        {
                            htmlBuilder = htmlBuilder.Append($"<li id=\"lawdetail_{lawDetail.LawDetailId}\" class=\"section {GetStateStyle(lawDetail.LawDetailState)}\">[SECTIONNUMBER]<br />[SECTIONTITLE]</li>");
                        }
                        else
                        {
                            htmlBuilder = htmlBuilder.Append($"<li id=\"lawdetail_{lawDetail.LawDetailId}\" class=\"section {GetStateStyle(lawDetail.LawDetailState)}\">[SECTIONNUMBER]<br />[SECTIONTITLE]</li><ul>[SECTIONCHILDREN]</ul>");
                        }
                        break;
                    case Models.LawDetailType.Chapter:
                        htmlBuilder = htmlBuilder.Append($"<li id=\"lawdetail_{lawDetail.LawDetailId}\" class=\"chapter {GetStateStyle(lawDetail.LawDetailState)}\">[CHAPTERNUMBER]<br />[CHAPTERTITLE]</li><ul>[CHAPTERCHILDREN]</ul>");
                        break;
                    case Models.LawDetailType.Article:
                        htmlBuilder = htmlBuilder.Append($"<li id=\"lawdetail_{lawDetail.LawDetailId}\" class=\"article-title {GetStateStyle(lawDetail.LawDetailState)}\" data-numbering=\"[ARTICLENUMBER] \">[ARTICLETITLE]</li>");
                        break;
                    default:
                        // A parentless detail of any other type gets an inner list for its
                        // children.
                        if (!lawDetail.ParentLawDetailId.HasValue)
                        {
                            htmlBuilder = htmlBuilder.Append($"<li class=\"{GetStateStyle(lawDetail.LawDetailState)}\">[ARTICLEDETAIL]<ul>[ARTICLEDETAILCHILDREN]</ul></li>");
                        }
                        else
                        {
                            // Only at the top level, a description that starts with a number
                            // marker is pushed in one level. "(a) text" gets itemIndentation 1,
                            // which is a 29px margin. An item at indentation 2 gets 58px.
                            if (indentation == 0 && numberRegex.IsMatch(displayDescription))
                            {
                                itemIndentation++;
                            }

                            if (itemIndentation > 0)
                            {
                                var marginLeft = itemIndentation * 29;
                                htmlBuilder = htmlBuilder.Append($"<li class=\"{GetStateStyle(lawDetail.LawDetailState)}\" style=\"margin-left: {marginLeft}px\" data-numbering=\"[ARTICLENUMBER] \">[ARTICLETITLE]</li>");
                            }
                            else
                            {
                                htmlBuilder = htmlBuilder.Append($"<li class=\"{GetStateStyle(lawDetail.LawDetailState)}\" data-numbering=\"[ARTICLENUMBER] \">[ARTICLETITLE]</li>");
                            }
                        }
                        break;

                }

                switch (lawDetail.LawDetailType)
                {
                    case Models.LawDetailType.Section:
                        // Replace works on the whole builder, which also holds earlier siblings.
                        // This is safe only because each earlier sibling's placeholders were
                        // already filled or removed.
                        htmlBuilder.Replace("[SECTIONNUMBER]", displayTitle ?? "");
                        htmlBuilder.Replace("[SECTIONTITLE]", displayDescription + additionalInformation);
                        break;
                    case Models.LawDetailType.Chapter:
                        htmlBuilder.Replace("[CHAPTERNUMBER]", displayTitle ?? "");
                        htmlBuilder.Replace("[CHAPTERTITLE]", displayDescription + additionalInformation);
                        break;
                    case Models.LawDetailType.Article:
                        // An article takes its number from the title. Other types below take
                        // theirs from the description.
                        htmlBuilder.Replace("[ARTICLENUMBER]", numberRegex.Match(displayTitle).Value);
                        htmlBuilder.Replace("[ARTICLETITLE]", numberRegex.Replace(displayTitle ?? "", string.Empty).Trim() + additionalInformation);
                        break;
                    default:
                        htmlBuilder.Replace("[ARTICLENUMBER]", numberRegex.Match(displayDescription).Value);
                        htmlBuilder.Replace("[ARTICLETITLE]", numberRegex.Replace(displayDescription ?? "", string.Empty).Trim());
                        htmlBuilder.Replace("[ARTICLEDETAIL]", displayDescription + additionalInformation);
                        break;
                }

                // Children are found by scanning every detail in Law.LawDetails for each node. The
                // query is deferred, so it is enumerated again by Count and by the recursive call.
                var childLawDetails = this.Law.LawDetails.Where(ld => ld.ParentLawDetailId == lawDetail.LawDetailId);
                if (childLawDetails.Count() > 0)
                {
                    switch (lawDetail.LawDetailType)
                    {
                        case Models.LawDetailType.Section:
                            if (htmlBuilder.ToString().Contains("[SECTIONCHILDREN]"))
                            {
                                htmlBuilder.Replace("[SECTIONCHILDREN]", GetHTMLLawDetails(childLawDetails, 0));
                            }
                            else
                            {
                                htmlBuilder.Append(GetHTMLLawDetails(childLawDetails, 0));
                            }
                            break;
                        case Models.LawDetailType.Chapter:
                            if (htmlBuilder.ToString().Contains("[CHAPTERCHILDREN]"))
                            {
                                htmlBuilder.Replace("[CHAPTERCHILDREN]", GetHTMLLawDetails(childLawDetails, 0));
                            }
                            else
                            {
                                htmlBuilder.Append(GetHTMLLawDetails(childLawDetails, 0));
                            }
                            break;
                        case Models.LawDetailType.Article:
                            htmlBuilder.Append(GetHTMLLawDetails(childLawDetails, 0));
                            break;
                        default:
                            // step is one level deeper than this item.
                            step = itemIndentation + 1;
                            // Children are nested inside the parent's list only when one child is
                            // an article with DisplayOrder 1 and the placeholder still exists. The
                            // placeholder exists only for parentless items. Otherwise the empty
                            // list is removed and the children are appended after the item with a
                            // deeper margin. An item at level 1 then puts its children at 58px.
                            if (childLawDetails.Count(cld => cld.LawDetailType == Models.LawDetailType.Article && cld.DisplayOrder == 1) > 0 && htmlBuilder.ToString().Contains("[ARTICLEDETAILCHILDREN]"))
                            {
                                htmlBuilder.Replace("[ARTICLEDETAILCHILDREN]", GetHTMLLawDetails(childLawDetails, 0));
                            }
                            else
                            {
                                htmlBuilder.Replace("<ul>[ARTICLEDETAILCHILDREN]</ul>", String.Empty);
                                htmlBuilder.Append(GetHTMLLawDetails(childLawDetails, step));
                            }

                            break;
                    }
                }
                else
                {
                    // A leaf has no nested list left behind.
                    htmlBuilder.Replace("<ul>[SECTIONCHILDREN]</ul>", String.Empty);
                    htmlBuilder.Replace("<ul>[CHAPTERCHILDREN]</ul>", String.Empty);
                    htmlBuilder.Replace("<ul>[ARTICLEDETAILCHILDREN]</ul>", String.Empty);
                }
            }

            // Matches of FootnoteRegex are replaced first with an info link built from capture
            // group 3. Matches of ReferenceRegex then become links showing group 2 and passing
            // groups 2 and 3.
            return Common.ApplicationConstants.ReferenceRegex.Replace(Common.ApplicationConstants.FootnoteRegex.Replace(htmlBuilder.ToString(), " <a href=\"javascript: invokeCSCode('||$3')\"><sup>&#9432;</sup></a>"), " <a href=\"javascript: invokeCSCode('$2||$3')\">$2</a>");
        }

        /// <summary>
        /// Maps Repealed and Revised to CSS class names. Every other state yields an empty string,
        /// which leaves a trailing space in the class attribute.
        /// </summary>
        string GetStateStyle(Models.LawDetailState lawDetailState)
        {
            switch (lawDetailState)
            {
                case Models.LawDetailState.Repealed:
                    return "repealed-detail";
                case Models.LawDetailState.Revised:
                    return "revised-detail";
                default:
                    break;
            }
            return String.Empty;
        }
    }
}
