using System.Globalization;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    /// <summary>
    /// The default interface language, taken from the system's UI culture as it was before the
    /// application set its own.
    /// </summary>
    public static class LanguageHelper
    {
        private static CultureInfo _systemCulture;

        /// <summary>
        /// Remembers the system's UI culture; called before a custom language is applied.
        /// </summary>
        public static void OnPreviewApplicatonLoading()
        {
            _systemCulture = CultureInfo.CurrentUICulture;
        }

        public static Languages GetDefaultLanguage()
        {
            return (_systemCulture ?? CultureInfo.CurrentUICulture).TwoLetterISOLanguageName == "ru" ? Languages.Русский : Languages.English;
        }
    }
}
