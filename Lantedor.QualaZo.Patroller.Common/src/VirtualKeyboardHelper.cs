/*
 * Sets up the virtual keyboard control from the current UI configuration. Initialize parses and
 * normalizes the configured culture list, makes the first culture current, then registers the
 * text, plate and numeric keyboards. For each keyboard type, AddSupportedKeyboardType matches
 * Keyboard.{Type}.{culture}.xml files in the Resources folder beside the product against the
 * cultures. It falls back to the default culture's file when nothing matched. AddKeyboard skips a
 * type and culture pair already in the control's static list, so repeated initialization does not
 * add duplicates. Nothing happens when the configuration is not a UiConfigurationBase.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Lantedor.Windows.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lantedor.QualaZo.Patroller.Common
{
    public static class VirtualKeyboardHelper
    {
        public enum SupportedKeyboardTypes
        {
            Text,
            Plate,
            Numeric
        };

        //Initialize all supported keyboard to use Keyboard control
        public static void Initialize()
        {
            var config = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;

            if (config != null)
            {
                VirtualKeyboard.IsKeyboardEnabled = config.Presentation.EnableVirtualKeyboard;
                // Spaces, commas and semicolons all separate entries and empty pieces are dropped,
                // so "fr-CA, en-US;;." becomes ["fr-CA", "en-US", "."].
                var cultures = config.Presentation.KeyboardCultures.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                int index;

                //In some case, we can have 'default' specified in the xml which is not physically store anywhere. default keyboard to us keyboard. Replace it by us to avoid error
                index = cultures.IndexOf(VirtualKeyboard.DefaultCultureNameDisplayed);
                // Only the first occurrence of the displayed default name is replaced.
                if (index != -1)
                {
                    cultures[index] = VirtualKeyboard.DefaultCultureName;
                }

                // The current culture is lowercased before it is compared with the displayed
                // default name and before it replaces "." entries.
                var currentCulture = LanguageHelper.CurrentCulture.Name.ToLower();

                if (currentCulture == VirtualKeyboard.DefaultCultureNameDisplayed)
                {
                    currentCulture = VirtualKeyboard.DefaultCultureName;
                }

                if (cultures.Any())
                {
                    //Impossible to select using a . This is some kind of a bug in the xml config
                    index = cultures.IndexOf(".");
                    // Every "." entry is replaced, and the index is searched again after each
                    // replacement until none is left.
                    while (index != -1)
                    {
                        cultures[index] = currentCulture;
                        index = cultures.IndexOf(".");
                    }

                    //Remove duplicate item in list
                    for (int i = 0; i < cultures.Count; ++i)
                    {
                        // j advances only when nothing was removed, because RemoveAt shifts the
                        // next item into slot j. This keeps the first occurrence and the original
                        // order: ["fr-CA", "en-US", "fr-CA"] becomes ["fr-CA", "en-US"]. The
                        // comparison is case-sensitive.
                        for (int j = i + 1; j < cultures.Count;)
                        {
                            if (cultures[i] == cultures[j])
                            {
                                cultures.RemoveAt(j);
                            }
                            else
                            {
                                j++;
                            }
                        }
                    }
                }
                else
                {
                    // An empty configured list falls back to the current culture alone.
                    cultures.Add(currentCulture);
                }
                
                //We need to add at least en-US because we want to be able to swap back to the default language
                if (cultures.IndexOf(VirtualKeyboard.DefaultCultureName) == -1)
                {
                    // The default culture is appended at the end, so it becomes current only when
                    // it is already first in the list.
                    cultures.Add(VirtualKeyboard.DefaultCultureName);
                }

                // The list cannot be empty here, because the steps above always add at least one
                // culture.
                VirtualKeyboard.CurrentCultureName = cultures[0];

                // Only the text keyboard is marked as the default type. Plate keyboards force caps
                // lock, and numeric keyboards accept digits only.
                AddSupportedKeyboardType(SupportedKeyboardTypes.Text, true, false, false, cultures);
                AddSupportedKeyboardType(SupportedKeyboardTypes.Plate, false, true, false, cultures);
                AddSupportedKeyboardType(SupportedKeyboardTypes.Numeric, false, false, true, cultures);
            }
        }

        private static void AddSupportedKeyboardType(SupportedKeyboardTypes keyboardType, bool isDefault, bool isAlwaysCaplock, bool isNumericOnly, IEnumerable<string> cultures)
        {
            var workingDirectory = Path.GetDirectoryName(Lantedor.QualaZo.Common.Configuration.Product.Location);

            // A product location with no parent directory ends the method, and no keyboard of this
            // type is registered.
            if (workingDirectory == null)
                return;

            var resourcesDirectory = Path.Combine(workingDirectory, "Resources");


            // For the plate type this gives "Keyboard.Plate.*.xml".
            string pattern = string.Format("Keyboard.{0}.{1}.xml", keyboardType, "*");

            // A missing Resources folder gives no files and leads straight to the default-culture
            // fallback.
            var keyboardFiles = Directory.Exists(resourcesDirectory) ? Directory.GetFiles(resourcesDirectory, pattern, SearchOption.TopDirectoryOnly) : new string[0];
            bool keyboardAdded = false;

            foreach (var file in keyboardFiles)
            {
                var fileName = Path.GetFileNameWithoutExtension(file);

                if (fileName != null)
                {
                    foreach (var culture in cultures)
                    {
                        // Both sides are lowercased, so the file "Keyboard.Text.fr-CA" matches the
                        // culture "fr-ca". Every configured culture with a file is registered,
                        // with its culture name lowercased.
                        if (fileName.ToLower() == string.Format("Keyboard.{0}.{1}", keyboardType, culture).ToLower())
                        {
                            AddKeyboard(keyboardType, file, isDefault, isAlwaysCaplock, isNumericOnly, culture.ToLower());
                            keyboardAdded = true;
                        }
                    }
                }
            }

            //if '.' is selected and a '.' is not supported as a culture. Use default instead. Always add a keyboard when a set is incomplete
            if (!keyboardAdded)
            {
                // The fallback runs only when no configured culture had a file, and it is skipped
                // silently when the default file is also absent.
                var filePath = Path.Combine(workingDirectory, string.Format("Resources\\Keyboard.{0}.{1}.xml", keyboardType, VirtualKeyboard.DefaultCultureName));

                if (File.Exists(filePath))
                {
                    AddKeyboard(keyboardType, filePath, isDefault, isAlwaysCaplock, isNumericOnly, VirtualKeyboard.DefaultCultureName);
                }
            }
        }

        private static void AddKeyboard(SupportedKeyboardTypes keyboard, string filePath, bool isDefault, bool isAlwaysCaplock, bool isNumericOnly, string culture)
        {
            // A keyboard is identified by its type name and culture together, compared exactly.
            if (VirtualKeyboard.SupportedKeyboardTypes.Any(x => x.Identifier == keyboard.ToString() && culture == x.CultureName))
                return;

            var keyboardType = new VirtualKeyboard.SupportedKeyboardType(keyboard.ToString(), filePath, isDefault, isAlwaysCaplock,isNumericOnly, culture);
            VirtualKeyboard.SupportedKeyboardTypes.Add(keyboardType);
        }
    }
}
