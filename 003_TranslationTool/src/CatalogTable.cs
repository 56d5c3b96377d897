/*
 * Holds one catalog row with its texts and lock flags, plus two helpers: a filter that drops
 * locked catalogs, and a startup check that looks for a catalog number file near the executable
 * and asks the user whether to go on if it is missing. DependantPage, also defined here, is the
 * base for wizard pages; it keeps an optional state-changed callback and a list of earlier pages
 * that a page can later query by type.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace TranslationTool
{
    public class CatalogTable
    {
        public const string Tableshort = "_KA";

        public int CatNo { get; set; }
        public int LanguageNr { get; set; }
        public string TextInBaseLanguage { get; set; }
        public string TextOfParentEntry { get; set; }
        public int TenantNr { get; set; }
        public string Text { get; set; }
        public int Code { get; set; }
        public int ParentCode { get; set; }
        public string ExtKey { get; set; }
        public string ExtKeyBaseLang { get; set; }
        public Dictionary<int, string> TextInAddLang { get; set; }
        public string Description { get; set; }
        public bool LockedCatalog { get; set; }
        public bool LockedCatalogInBaseLanguage { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Builds a new list holding only catalogs whose two lock flags are both false. The input
        /// list is left unchanged, and an empty input gives an empty result.
        /// </summary>
        public static List<CatalogTable> ExcludeLockedCatalogs(List<CatalogTable> catalogs)
        {
            var filteredCatalogs = new List<CatalogTable>();
            foreach (var catalog in catalogs)
            {
                if (!catalog.LockedCatalog && !catalog.LockedCatalogInBaseLanguage)
                    filteredCatalogs.Add(catalog);
            }
            return filteredCatalogs;
        }

        /// <summary>
        /// Returns false only when the user answers No. A present file, a Yes answer, or an
        /// exception followed by Yes all return true.
        /// </summary>
        public static bool FoundCatalogFile()
        {
            var pathToCatalogFile = string.Empty;
            try
            {
                var path = System.AppDomain.CurrentDomain.BaseDirectory;
                // With a base directory such as C:\Tool\bin\, GetDirectoryName strips only the
                // trailing separator to give C:\Tool\bin. GetParent then yields C:\Tool, so the
                // file is looked for at C:\Tool\db\mm_catno.txt.
                var tmp = Path.GetDirectoryName(Path.GetFullPath(path));
                pathToCatalogFile = Path.Combine(Directory.GetParent(tmp).ToString(), @"db\mm_catno.txt");
                if (!File.Exists(pathToCatalogFile))
                {
                    if (MessageBox.Show(
                        $"It will not be possible to create catalog service records because mm_catno.txt file does not exist in: \n{pathToCatalogFile}" +
                        "\nWould you like to continue import anyway?",
                        "Missing file", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                        return false;
                }
            }
            catch(System.Exception)
            {
                // If the exception came before the path was built, a shortened placeholder path is
                // shown instead.
                if (pathToCatalogFile == string.Empty)
                    pathToCatalogFile = @"...db\mm_catno.txt";

                if (MessageBox.Show(
                        $"It will not be possible to create catalog service records because mm_catno.txt file does not exist in: \n{pathToCatalogFile}" +
                        "\nWould you like to continue import anyway?",
                        "Missing file", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                    return false;
            }
            return true;
        }
    }

    public class DependantPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// Earlier pages this page reads from; filled during window setup and searched in insertion
        /// order by GetPage.
        /// </summary>
        readonly List<DependantPage>_pagesToDependsOn = new List<DependantPage>();

        private DelegControlChangedCallback _controlStateChangedCallback = null;

        public void SetControlStateChangedCallback(DelegControlChangedCallback callbackMethod)
        {
            _controlStateChangedCallback = callbackMethod;
        }

        /// <summary>
        /// Does nothing when no callback has been set.
        /// </summary>
        protected void CallStateChangedMethod()
        {
            if (_controlStateChangedCallback != null)
                _controlStateChangedCallback(this);
        }

        /// <summary>
        /// The main window's callback combines this answer with the page index to decide whether
        /// Next is enabled.
        /// </summary>
        public virtual bool CanContinue()
        {
            return true;
        }

        public void AddPageToDependsOn(DependantPage page)
        {
            _pagesToDependsOn.Add(page);
        }

        /// <summary>
        /// Returns the first registered page that casts to T, or null when none does, so two
        /// dependencies of the same type resolve to the one added first.
        /// </summary>
        public T GetPage<T>() where T : class
        {
            foreach (var page in _pagesToDependsOn)
            {
                var typedPage = page as T;
                if (typedPage != null)
                    return typedPage;
            }

            return null;
        }
    }
}
