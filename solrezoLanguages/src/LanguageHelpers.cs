/*
 * Offers the same culture-based date and time patterns, masks and SetLocale as Lang, and adds
 * GetUIString, which resolves a key from the "Lang" dictionary of solrezo.Languages. Each
 * GetUIString call builds a new extension object, sets its dictionary, assembly and key, and reads
 * the value for the culture held by LocalizeDictionary, which SetLocale changes.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;

namespace _solrezo.Languages
{
    public static class LanguageHelpers
    {
        public static string GetLongDateTimePattern()
        {

            string shortDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            StringBuilder sb = new StringBuilder();
            // Only an exact "M/d/yyyy" short date is padded to "MM/dd/yyyy"; the long time pattern
            // is appended unchanged after one space.
            if (shortDateTimePattern == "M/d/yyyy")
                sb.Append("MM/dd/yyyy");
            else
                sb.Append(shortDateTimePattern);
            sb.Append(" ");
            sb.Append(CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
            return sb.ToString();
        }

        public static string GetShortDatePattern()
        {
            string shortDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            if (shortDateTimePattern == "M/d/yyyy")
                return "MM/dd/yyyy";
            return shortDateTimePattern;
        }

        public static string GetLongTimePattern()
        {
            string longDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            if (longDateTimePattern == "h:mm:ss tt")
                return "hh:mm:ss tt";
            return longDateTimePattern;
        }

        public static string GetShortTimePattern()
        {
            // Only the exact pattern "h:mm:ss" gets a two-digit hour; a pattern such as "HH:mm" is
            // returned as is.
            string longDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            if (longDateTimePattern == "h:mm:ss")
                return "hh:mm:ss";
            return longDateTimePattern;
        }

        static private string FromPatternToMask(string result)
        {
            // Rewrites a lone hour letter after whitespace to "00" before the letter-by-letter
            // pass, so " h:mm" becomes " 00:00" rather than " 0:00".
            Regex reg = new Regex(@"(\sh|\sH)\:");
            result = reg.Replace(result, " 00:");

            // Each date or time letter, in either case, becomes a single 0, so "yyyy" becomes
            // "0000"; the next step turns t into L, making "tt" into "LL".
            Regex reg1 = new Regex(@"d|D|m|M|y|Y|s|S|h|H");
            result = reg1.Replace(result, "0");

            Regex reg2 = new Regex(@"t|T");
            result = reg2.Replace(result, "L");
            return result;
        }
        public static string GetLongDateTimeMask()
        {
            return FromPatternToMask(GetLongDateTimePattern());

        }

        public static string GetShortDateMask()
        {
            return FromPatternToMask(GetShortDatePattern());
        }

        public static string GetLongTimeMask()
        {
            return FromPatternToMask(GetLongTimePattern());
        }
        public static void SetLocale(string locale)
        {
            LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.GetCultureInfo(locale);
        }
        public static void SetLocale(System.Globalization.CultureInfo culture)
        {
            LocalizeDictionary.Instance.Culture = culture;
        }
        public static string GetUIString(string key)
        {
            string locString;
            // The resolved value comes from the "Lang" dictionary in solrezo.Languages, not from
            // the Labels or Messages resources that Lang uses.
            LocExtension extension = new LocTextExtension();
            extension.Dict = "Lang";
            extension.Assembly = "solrezo.Languages";
            extension.Key = key;
            extension.ResolveLocalizedValue(out locString);
            return locString;
        }
        /// <summary>
        /// Same resolution as GetUIString(key), then string.Format fills placeholders from param
        /// and throws if the value is null or needs more arguments than given.
        /// </summary>
        public static string GetUIString(string key, params object[] param)
        {
            string locString;
            LocExtension extension = new LocExtension() { Dict = "Lang", Assembly = "solrezo.Languages", Key = key };
            extension.ResolveLocalizedValue(out locString);
            string message = string.Format(locString, param);
            return message;
        }

    }
}
