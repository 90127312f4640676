/*
 * Resolves localized strings and culture-dependent date and time formats for the UI. Label,
 * Message and Icons build a WPFLocalizeExtension key of the form assembly:dictionary:key and ask
 * LocExtension for its value in the culture held by the shared LocalizeDictionary instance, which
 * SetLocale sets. The pattern getters read CultureInfo.CurrentCulture and widen two US-style
 * patterns to two-digit fields. The mask getters pass those patterns through FromPatternToMask to
 * get input masks.
 */
using System.Text.RegularExpressions;
using System.Text;
using WPFLocalizeExtension.Engine;
using System.Windows.Data;
using WPFLocalizeExtension.Extensions;

namespace _solrezo.Languages
{
    public static class Lang
    {
        /// <summary>
        /// Performs no lookup and returns the key unchanged, so callers get the raw key text.
        /// </summary>
        public static string Default(string key)
        {
            return key;
        }
        public static string Label(string key)
        {
            // The key is looked up in the Labels resource of the solrezo.Languages assembly for
            // the culture currently set through SetLocale.
            return LocExtension.GetLocalizedValue<string>("solrezo.Languages:Labels:" + key, (IValueConverter)null, null);
        }
        /// <summary>
        /// Fetches the Labels entry as Label(key) does and fills its {0}, {1}... placeholders from
        /// param; string.Format throws if the entry is null or refers to more arguments than are
        /// supplied.
        /// </summary>
        public static string Label(string key, params object[] param)
        {
            string locString = LocExtension.GetLocalizedValue<string>("solrezo.Languages:Labels:" + key, (IValueConverter)null, null);
            string message = string.Format(locString, param);
            return message;
        }
        public static string Message(string key)
        {
            return LocExtension.GetLocalizedValue<string>("solrezo.Languages:Messages:" + key, (IValueConverter)null, null);
        }
        public static string Message(string key, params object[] param)
        {
            string locString = LocExtension.GetLocalizedValue<string>("solrezo.Languages:Messages:" + key, (IValueConverter)null, null);
            string message = string.Format(locString, param);
            return message;
        }
        public static string Icons(string key)
        {
            return LocExtension.GetLocalizedValue<string>("solrezo.Languages:Icons:" + key, (IValueConverter)null, null);
        }
        public static string GetLongDateTimePattern()
        {
            string shortDateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            StringBuilder sb = new StringBuilder();
            // Only an exact "M/d/yyyy" short date is padded; with a "h:mm:ss tt" long time the
            // result is "MM/dd/yyyy h:mm:ss tt", the hour left unpadded.
            if (shortDateTimePattern == "M/d/yyyy")
                sb.Append("MM/dd/yyyy");
            else
                sb.Append(shortDateTimePattern);
            sb.Append(" ");
            sb.Append(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
            return sb.ToString();
        }

        
        public static string GetShortDatePattern()
        {
            string shortDateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            if (shortDateTimePattern == "M/d/yyyy")
                return "MM/dd/yyyy";
            return shortDateTimePattern;
        }
      
        public static string GetLongTimePattern()
        {
            string longDateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            // Only the exact "h:mm:ss tt" gets a two-digit hour; other patterns pass through
            // unchanged.
            if (longDateTimePattern == "h:mm:ss tt")
                return "hh:mm:ss tt";
            return longDateTimePattern;
        }
       
        public static string GetShortTimePattern()
        {
            string longDateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            if (longDateTimePattern == "h:mm:ss")
                return "hh:mm:ss";
            return longDateTimePattern;
        }
        
        /// <summary>
        /// Turns a format pattern into a mask. A single-letter hour after whitespace first becomes
        /// "00", so it still yields two digits; then every d, m, y, s or h in either case becomes
        /// one 0, and t becomes L. Example: "MM/dd/yyyy h:mm:ss tt" becomes "MM/dd/yyyy 00:mm:ss
        /// tt" and then "00/00/0000 00:00:00 LL".
        /// </summary>
        static private string FromPatternToMask(string result)
        {
            Regex reg = new Regex(@"(\sh|\sH)\:");
            result = reg.Replace(result, " 00:");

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
            // Later Label, Message and Icons lookups use this culture; GetCultureInfo throws
            // CultureNotFoundException for an unknown name.
            LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.GetCultureInfo(locale);
        }
        public static void SetLocale(System.Globalization.CultureInfo culture)
        {
            LocalizeDictionary.Instance.Culture = culture;
        }
    }
}
