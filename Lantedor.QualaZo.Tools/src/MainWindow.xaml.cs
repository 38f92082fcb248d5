/*
 * Shows a fixed set of display cultures in a list box, sorted by English name, and preselects the
 * saved culture. The constructor builds the set, binds it, then selects the saved value. Save and
 * double-click both go through SaveAndQuit, which stores the selected culture through
 * LanguageHelper and closes the window, while Cancel only closes it.
 */
namespace Lantedor.QualaZo.Tools
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Globalization;
   using System.Linq;
   using System.Windows;
   using System.Windows.Data;
   using System.Windows.Input;
   using Lantedor.QualaZo.Resource.Strings;
   using Lantedor.Windows.Controls.CustomWindow;

   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow : CustomWindow
   {
      /// <summary>
      /// Fixed set of offered cultures; the list box shows a sorted view over a copy of it, so the
      /// order here does not affect the display order.
      /// </summary>
      private readonly IList<CultureInfo> m_cultures;

      /// <summary>
      /// Constructor.
      /// </summary>
      public MainWindow()
      {
         // Must run first, because it creates m_languages, which the later steps use.
         InitializeComponent();

         m_cultures = new List<CultureInfo>
         {
            LanguageHelper.ArabicCulture,
            LanguageHelper.CzechCulture,
            LanguageHelper.DutchCulture,
            LanguageHelper.EnglishCulture,
            LanguageHelper.FrenchCulture,
            LanguageHelper.GermanCulture,
            LanguageHelper.HebrewCulture,
            LanguageHelper.HungarianCulture,
            LanguageHelper.ItalienCulture,
            LanguageHelper.JapaneseCulture,
            LanguageHelper.KoreanCulture,
            LanguageHelper.NorwegianCulture,
            LanguageHelper.PersianCulture,
            LanguageHelper.PolishCulture,
            LanguageHelper.PortugueseCulture,
            LanguageHelper.SimplifiedChineseCulture,
            LanguageHelper.SpanishCulture,
            LanguageHelper.SpanishMexicanCulture,
            LanguageHelper.SlovakianCulture,
            LanguageHelper.ThaiCulture,
            LanguageHelper.TraditionalChineseCulture,
            LanguageHelper.TurkishCulture
         };

         // Items must be bound before selecting, because SelectedValue only matches an item
         // already in the list; if the saved culture is not one of these, nothing is selected.
         DisplayCultures();
         SelectCulture();
      }

      /// <summary>
      /// Closes the dialog box without saving.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnCancelClick(object sender, RoutedEventArgs e)
      {
         Close();
      }

      /// <summary>
      /// On mouse double click.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnListDoubleClick(object sender, MouseButtonEventArgs e)
      {
         SaveAndQuit();
      }

      /// <summary>
      /// Saves the configuration and closes the dialog.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnSaveClick(object sender, RoutedEventArgs e)
      {
         SaveAndQuit();
      }

      /// <summary>
      /// Populates the list box with the cultures.
      /// </summary>
      private void DisplayCultures()
      {
         ListCollectionView view = new ListCollectionView(m_cultures.ToArray());
         // Sorting reads each item's EnglishName property, so the list order does not depend on
         // the order of m_cultures.
         view.SortDescriptions.Add(new SortDescription("EnglishName", ListSortDirection.Ascending));

         m_languages.ItemsSource = view;
      }

      /// <summary>
      /// Saves the selected language and closes the dialog.
      /// </summary>
      private void SaveAndQuit()
      {
         try
         {
            // This is null when nothing is selected, so the window closes without saving; a
            // double-click anywhere in the list box takes the same path.
            CultureInfo culture = (CultureInfo)m_languages.SelectedValue;
            if (culture != null)
            {
               LanguageHelper.SaveCulture(culture);
            }
            // Close sits after the save inside the try, so if SaveCulture throws, the window stays
            // open and the error is shown.
            Close();
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      /// <summary>
      /// Loads the saved culture and selects it in the list box.
      /// </summary>
      private void SelectCulture()
      {
         CultureInfo culture = LanguageHelper.LoadCulture();
         m_languages.SelectedValue = culture;
      }
   }
}
