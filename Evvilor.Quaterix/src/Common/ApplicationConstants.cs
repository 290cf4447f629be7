using System;
using System.Text.RegularExpressions;

namespace Evvilor.Quaterix.Common
{
    public static class ApplicationConstants
    {
        /// <summary>
        /// The host for a request attempt: attempt 1 gives the first host, a retry the next one.
        /// The QUATERIX_HOSTS setting (hosts separated by ';') replaces the app's own hosts.
        /// </summary>
        public static string GetHostURL(int attempt)
        {
            var setting = Environment.GetEnvironmentVariable("QUATERIX_HOSTS");
            var hosts = string.IsNullOrEmpty(setting)
                ? new[] { $"https://api.{App.DomainName}", $"https://api2.{App.DomainName}", $"https://api3.{App.DomainName}" }
                : setting.Split(';');
            return hosts[(attempt - 1) % hosts.Length];
        }

        /// <summary>
        /// A footnote in a text: [[footnote|1|text]]; group 3 is the text of its alert.
        /// </summary>
        public static readonly Regex FootnoteRegex = new Regex(@"\[\[(footnote)\|([^|\]]*)\|([^\]]*)\]\]");

        /// <summary>
        /// A reference in a text: [[reference|Article 5|text]]; group 2 is the link, group 3 the
        /// text of its alert.
        /// </summary>
        public static readonly Regex ReferenceRegex = new Regex(@"\[\[(reference)\|([^|\]]*)\|([^\]]*)\]\]");

        const string HTML_HEAD = @"<!DOCTYPE html>
<html><head><meta charset=""utf-8"" /><meta name=""viewport"" content=""width=device-width, initial-scale=1"" />
<style>
body { font-family: sans-serif; color: #333942; margin: 15px; }
h1 { font-size: 1.3em; text-align: center; }
.info { color: #788396; text-align: center; font-size: 0.9em; }
ul { list-style: none; padding-left: 0; }
li[data-numbering]::before { content: attr(data-numbering); font-weight: bold; }
.section, .heading { font-weight: bold; text-align: center; margin: 20px 0 10px; font-size: 1.15em; }
.chapter { font-weight: bold; text-align: center; margin: 15px 0 10px; }
.article-title { font-weight: bold; margin: 12px 0 6px; }
.repealed-detail { text-decoration: line-through; color: #959EAC; }
.revised-detail { color: #AC1E23; }
a { color: #567CD7; text-decoration: none; }
</style>
<script>function invokeCSCode(data) { invokeCSharpAction(data); }</script>
</head>";

        public const string HTML_TEMPLATE_LAWS = HTML_HEAD + @"
<body><h1>[TITLE]</h1>
<p class=""info"">[CATEGORY] | [YEAR] | [MINUTESTOREAD] ደቂቃ</p>
<ul>[CONTENT]</ul>
</body></html>";

        public const string HTML_TEMPLATE_JUDGMENTS = HTML_HEAD + @"
<body><h1>[TITLE]</h1>
<p class=""info"">[CATEGORY] | [VolumeName] | [PAGENO] | [DATE] | [MINUTESTOREAD] ደቂቃ</p>
<p><b>ዳኞች</b><br />[JUSTICES]</p>
<p><b>አመልካች</b><br />[APPLICANTS]</p>
<p><b>ተጠሪ</b><br />[RESPONDANTS]</p>
<ul>[CONTENT]</ul>
</body></html>";
    }
}
