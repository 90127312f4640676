// Stand-in for the WPFLocalizeExtension library (not served by the registry): only the members that
// solrezo.Languages calls. A key "Assembly:Dict:Key" is read from the named assembly's embedded resource
// whose name ends with ".Dict.resources" (a ResourceManager), for LocalizeDictionary.Instance.Culture.
// The lookup path touches no WPF type at run time, so it also runs where WPF does not.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        private CultureInfo culture;

        /// <summary>Culture of every lookup; the current UI culture until one is set.</summary>
        public CultureInfo Culture
        {
            get { return culture ?? CultureInfo.CurrentUICulture; }
            set { culture = value; }
        }

        private static readonly ConcurrentDictionary<string, ResourceManager> managers = new ConcurrentDictionary<string, ResourceManager>();

        /// <summary>Value of key in the resource dict of the assembly, or null when any of them is missing.</summary>
        public object GetLocalizedObject(string assembly, string dict, string key, CultureInfo culture)
        {
            ResourceManager rm = managers.GetOrAdd(assembly + ":" + dict, _ => FindManager(assembly, dict));
            return rm?.GetObject(key, culture ?? Culture);
        }

        private static ResourceManager FindManager(string assemblyName, string dict)
        {
            Assembly asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            if (asm == null)
            {
                try { asm = Assembly.Load(new AssemblyName(assemblyName)); }
                catch (System.IO.IOException) { return null; }
            }
            string suffix = "." + dict + ".resources";
            string name = asm.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal));
            return name == null ? null : new ResourceManager(name.Substring(0, name.Length - ".resources".Length), asm);
        }
    }
}

namespace WPFLocalizeExtension.Extensions
{
    using WPFLocalizeExtension.Engine;

    public class LocExtension
    {
        public string Assembly { get; set; }
        public string Dict { get; set; }
        public string Key { get; set; }

        /// <summary>
        /// Looks up "Assembly:Dict:Key" in the current culture. Every caller passes a null converter
        /// (an IValueConverter), so none is applied and the parameter is typed object.
        /// </summary>
        public static T GetLocalizedValue<T>(string key, object converter, object converterParameter)
        {
            string[] parts = key.Split(':', 3);
            LocExtension ext = parts.Length == 3
                ? new LocExtension { Assembly = parts[0], Dict = parts[1], Key = parts[2] }
                : new LocExtension { Key = key };
            ext.ResolveLocalizedValue(out T value);
            return value;
        }

        /// <summary>Sets value to the looked-up object; false (and default) when it is missing.</summary>
        public bool ResolveLocalizedValue<T>(out T value)
        {
            object found = Assembly == null || Dict == null ? null
                : LocalizeDictionary.Instance.GetLocalizedObject(Assembly, Dict, Key, null);
            value = found is T t ? t : default;
            return found is T;
        }
    }

    public class LocTextExtension : LocExtension
    {
    }
}

namespace WPFLocalizeExtension.Providers
{
    public delegate void ProviderChangedEventHandler(object sender, EventArgs e);
    public delegate void ProviderErrorEventHandler(object sender, EventArgs e);
}
