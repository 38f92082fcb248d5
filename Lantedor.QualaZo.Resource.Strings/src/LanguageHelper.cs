/*
 * Chooses the display language of the programs. It offers the fixed set of cultures the language
 * tool lists, keeps the culture in use (CurrentCulture, applied to Language.Culture and to the UI
 * culture of the threads), and saves and loads the user's choice: the language tool writes the
 * culture name as one line to Language.txt under the user's application-data folder, and the
 * programs read it back in Initialize. A culture given on the command line (OverrideLanguage)
 * is used for that run only and is not saved. GetString looks a Language key up by its name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;

namespace Lantedor.QualaZo.Resource.Strings
{
    public static class LanguageHelper
    {
        public static CultureInfo ArabicCulture => CultureInfo.GetCultureInfo("ar-SA");
        public static CultureInfo CzechCulture => CultureInfo.GetCultureInfo("cs-CZ");
        public static CultureInfo DutchCulture => CultureInfo.GetCultureInfo("nl-NL");
        public static CultureInfo EnglishCulture => CultureInfo.GetCultureInfo("en-US");
        public static CultureInfo FrenchCulture => CultureInfo.GetCultureInfo("fr-FR");
        public static CultureInfo GermanCulture => CultureInfo.GetCultureInfo("de-DE");
        public static CultureInfo HebrewCulture => CultureInfo.GetCultureInfo("he-IL");
        public static CultureInfo HungarianCulture => CultureInfo.GetCultureInfo("hu-HU");
        public static CultureInfo ItalienCulture => CultureInfo.GetCultureInfo("it-IT");
        public static CultureInfo JapaneseCulture => CultureInfo.GetCultureInfo("ja-JP");
        public static CultureInfo KoreanCulture => CultureInfo.GetCultureInfo("ko-KR");
        public static CultureInfo NorwegianCulture => CultureInfo.GetCultureInfo("nb-NO");
        public static CultureInfo PersianCulture => CultureInfo.GetCultureInfo("fa-IR");
        public static CultureInfo PolishCulture => CultureInfo.GetCultureInfo("pl-PL");
        public static CultureInfo PortugueseCulture => CultureInfo.GetCultureInfo("pt-BR");
        public static CultureInfo SimplifiedChineseCulture => CultureInfo.GetCultureInfo("zh-CN");
        public static CultureInfo SpanishCulture => CultureInfo.GetCultureInfo("es-ES");
        public static CultureInfo SpanishMexicanCulture => CultureInfo.GetCultureInfo("es-MX");
        public static CultureInfo SlovakianCulture => CultureInfo.GetCultureInfo("sk-SK");
        public static CultureInfo ThaiCulture => CultureInfo.GetCultureInfo("th-TH");
        public static CultureInfo TraditionalChineseCulture => CultureInfo.GetCultureInfo("zh-TW");
        public static CultureInfo TurkishCulture => CultureInfo.GetCultureInfo("tr-TR");

        /// <summary>
        /// The language of the neutral resources and of the default help files.
        /// </summary>
        public static string DefaultCultureEnglishName => EnglishCulture.Parent.EnglishName;

        public static string DefaultCultureTwoLetterISOLanguageName => EnglishCulture.TwoLetterISOLanguageName;

        /// <summary>
        /// The culture in use; English until Initialize or OverrideLanguage sets another.
        /// </summary>
        public static CultureInfo CurrentCulture { get; private set; } = EnglishCulture;

        /// <summary>
        /// Right to left for the languages written that way (Arabic, Hebrew, Persian).
        /// </summary>
        public static FlowDirection CultureFlowDirection =>
            CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

        /// <summary>
        /// The culture given on the command line, which Initialize keeps over the saved one.
        /// </summary>
        private static CultureInfo s_overrideCulture;

        private static string CultureFilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantedor", "QualaZo", "Language.txt");

        /// <summary>
        /// Applies the saved culture, unless the command line gave one.
        /// </summary>
        public static void Initialize()
        {
            ApplyCulture(s_overrideCulture ?? LoadCulture());
        }

        /// <summary>
        /// Applies a culture for this run only, without saving it.
        /// </summary>
        public static void OverrideLanguage(CultureInfo culture)
        {
            s_overrideCulture = culture;
            ApplyCulture(culture);
        }

        /// <summary>
        /// The saved culture, or English when none is saved or the saved name is not a culture.
        /// </summary>
        public static CultureInfo LoadCulture()
        {
            try
            {
                if (File.Exists(CultureFilePath))
                {
                    return CultureInfo.GetCultureInfo(File.ReadAllText(CultureFilePath).Trim());
                }
            }
            catch (Exception)
            {
            }
            return EnglishCulture;
        }

        public static void SaveCulture(CultureInfo culture)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CultureFilePath));
            File.WriteAllText(CultureFilePath, culture.Name);
        }

        public static string GetString(string resourceId)
        {
            return GetString(resourceId, CurrentCulture);
        }

        public static string GetString(string resourceId, CultureInfo culture)
        {
            return Language.ResourceManager.GetString(resourceId, culture);
        }

        private static void ApplyCulture(CultureInfo culture)
        {
            CurrentCulture = culture;
            Language.Culture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
