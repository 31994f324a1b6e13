/*
 * Hooks Language.SetFolders to add matching subfolders of a "language" directory beside the
 * plugin's assembly; without that directory, the call passes through unchanged.
 */
using RoR2;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BlightReturnsRework
{
    class LoadLanguage
    {
        internal static string assemblyDir
        {
            get => Path.GetDirectoryName(BlightReturnsReworkPlugin.pluginInfo.Location);
        }
        internal static string languageRoot
        {
            get => Path.Combine(assemblyDir, "language");
        }
        internal static void Language_SetFolders(On.RoR2.Language.orig_SetFolders orig, Language self, IEnumerable<string> newFolders)
        {
            if (Directory.Exists(languageRoot))
            {
                // The language's name is used as the search pattern, so only a subfolder with that
                // name matches.
                IEnumerable<string> languageFolders = Directory.EnumerateDirectories(languageRoot, self.name);

                // Union drops any folder that is already listed.
                orig(self, newFolders.Union(languageFolders));

            }
            else
            {
                orig(self, newFolders);
            }
        }
    }
}
