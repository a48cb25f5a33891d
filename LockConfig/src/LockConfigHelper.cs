/*
 * Builds a locked content pack from the locally stored filters, expression stats, HUD profiles and
 * popup profiles. LockConfig wipes an output folder named after the pack under the current
 * directory and rebuilds it. It then walks each entity type's source folder in turn and loads
 * every file, skipping base entities, already-locked ones and repeated Ids. The rest are stamped
 * with the pack id and name, given the visibility and limit options, and written under the
 * mirrored path in the output folder. Filters and expression stats are written encrypted with the
 * locked extension, HUD and popup profiles only when RemoveIfNotPurchased is set, and the per-type
 * counts come back in a LockConfigResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace LockConfig
{
    /// <summary>
    /// Settings for one run; PackId and PackName are stamped on every written entity and also make
    /// up the output folder name.
    /// </summary>
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;

        /// <summary>
        /// Null leaves each filter's existing hand option untouched, while a value overwrites it on
        /// every filter written.
        /// </summary>
        public double? MaxBb;
        public double? MaxBuyIn;

        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;
        /// <summary>
        /// Not separately settable: expression stats follow the filter flag, so hiding filters also
        /// hides expression stats.
        /// </summary>
        public bool HideExpressionStatsInEditor { get { return HideFiltersInEditor; } }
        /// <summary>
        /// Only takes effect when HideHudsPopupsInEditor is false, because a profile hidden as a
        /// whole skips the per-cell change.
        /// </summary>
        public bool HideDisplayOptionsInHudEditor;
        public bool HideAutoDescriptions;
        /// <summary>
        /// Switches HUD and popup profiles from the plain save to encrypted output with the locked
        /// extension, and marks them ShouldBeRemovedIfNotPurchased.
        /// </summary>
        public bool RemoveIfNotPurchased;
    }

    /// <summary>
    /// Counts of entities actually written; skipped and duplicate files are not counted.
    /// </summary>
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;


    }
    public class LockConfigHelper
    {
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // Output root: PackName "Pro" and PackId "7" with current directory C:\work give
            // C:\work\Pro[7]. Deleting it first keeps files from an earlier run of the same pack
            // from lingering.
            var dir = $"{Environment.CurrentDirectory}\\{options.PackName}[{options.PackId}]";
            DirectoryHelper.DeleteIfExists(dir);

            // Relative dirs are appended with no separator added. Only the filters dir is created
            // here; the others are created per file below, so a type with no eligible files gets
            // no folder.
            var filtersOutputDir = $"{dir}{PathsProvider.GetRelativeDir<Filter>()}";
            var exprOutputDir = $"{dir}{PathsProvider.GetRelativeDir<ExpressionStat>()}";
            var hudsOutputDir = $"{dir}{PathsProvider.GetRelativeDir<HudProfile>()}";
            var popupsOutputDir = $"{dir}{PathsProvider.GetRelativeDir<PopupProfile>()}";
            DirectoryHelper.CreateIfNotExists(filtersOutputDir);
            // Called once, before the first LoadObject and SerializeToBytes calls in the loops
            // below.
            ModelModule.LoadProtoMetadata();

            var filtersLocked = 0;
            // Ids already written; when two files carry the same Id, the first one returned by
            // Directory.GetFiles wins and later ones are skipped uncounted.
            var filtersLocked2 = new HashSet<int>();
            var filtersFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), $"*{PathsProvider.GetExtension<Filter>()}", System.IO.SearchOption.AllDirectories);
            for (var j = 0; j < filtersFiles.Length; ++j)
            {
                var path = filtersFiles[j];
                var filter = new SaveLoadObjectProto().LoadObject<Filter>(path);
                // Base and already-locked filters are left out, so a source folder that already
                // holds locked entities does not get them packed again.
                if (filter == null || filter.IsBase || filter.IsLocked || filtersLocked2.Contains(filter.Id))
                    continue;

                filter.PackId = options.PackId;
                filter.PackName = options.PackName;

                if (options.MaxBb != null)
                    filter.HandOptions[HandOptionParameters.MaxBb] = options.MaxBb.Value;
                if (options.MaxBuyIn != null)
                    filter.HandOptions[HandOptionParameters.MaxBuyIn] = options.MaxBuyIn.Value;

                if (options.HideAutoDescriptions)
                {
                    filter.IsAutoDescriptionHidden = true;
                }

                if (options.HideFiltersInEditor)
                {
                    filter.IsHiddenInEditor = true;
                }

                var outputPath = GetEncryptedFileName<Filter>(path, filtersOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputPath));
                // Filters are always encrypted with the pack key and IV, whatever
                // RemoveIfNotPurchased says.
                File.WriteAllBytes(outputPath, SymmetricCryptHelper.Encrypt(filter.SerializeToBytes(), PacksProvider.Key, PacksProvider.IV));
                filtersLocked2.Add(filter.Id);
                ++filtersLocked;
            }

            // A list serves as both duplicate check and counter: its Count becomes
            // ExpressionStatsLocked, since an Id is added only after its file is written.
            var expressionStatsLocked = new List<int>();
            var exprStatFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), $"*{PathsProvider.GetExtension<ExpressionStat>()}", System.IO.SearchOption.AllDirectories);
            for (var j = 0; j < exprStatFiles.Length; ++j)
            {
                var path = exprStatFiles[j];
                var particularStat = new SaveLoadObjectProto().LoadObject<ExpressionStat>(path);
                if (particularStat == null || particularStat.IsBase || particularStat.IsLocked)
                    continue;

                if (expressionStatsLocked.Contains(particularStat.Id))
                    continue;

                particularStat.PackId = options.PackId;
                particularStat.PackName = options.PackName;

                if (options.HideExpressionStatsInEditor)
                {
                    particularStat.IsHiddenInEditor = true;
                }

                var outputPath = GetEncryptedFileName<ExpressionStat>(path, exprOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputPath));
                File.WriteAllBytes(outputPath, SymmetricCryptHelper.Encrypt(particularStat.SerializeToBytes(), PacksProvider.Key, PacksProvider.IV));
                expressionStatsLocked.Add(particularStat.Id);
            }

            var hudProfilesLocked = 0;
            var hudsLocked = new HashSet<int>();
            var hudFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), $"*{PathsProvider.GetExtension<HudProfile>()}", System.IO.SearchOption.AllDirectories);
            for (var j = 0; j < hudFiles.Length; ++j)
            {
                var path = hudFiles[j];
                var hud = new SaveLoadObjectProto().LoadObject<HudProfile>(path);
                if (hud == null || hud.IsBase || hud.IsLocked)
                    continue;

                if (hudsLocked.Contains(hud.Id))
                    continue;

                hud.PackId = options.PackId;
                hud.PackName = options.PackName;

                // Hiding the whole HUD takes precedence; per-cell and stat-page display options
                // are hidden only when the HUD itself stays visible in the editor.
                if (options.HideHudsPopupsInEditor)
                {
                    hud.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    hud.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    hud.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                // Keeps the source extension at this point; it is swapped for the locked one only
                // in the encrypted branch below.
                var outputPath = path.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), hudsOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputPath));
                if (options.RemoveIfNotPurchased)
                {
                    // Set before serializing so the flag is part of the encrypted bytes; the plain
                    // save branch leaves it unset.
                    hud.ShouldBeRemovedIfNotPurchased = true;
                    outputPath = outputPath.Replace(PathsProvider.GetExtension<HudProfile>(),
                        PathsProvider.GetExtensionLocked<HudProfile>());
                    File.WriteAllBytes(outputPath, SymmetricCryptHelper.Encrypt(hud.SerializeToBytes(), PacksProvider.Key, PacksProvider.IV));
                }
                else
                    new SaveLoadObjectProto().SaveObject(outputPath, hud);

                hudsLocked.Add(hud.Id);
                ++hudProfilesLocked;
            }

            var popupProfilesLocked = 0;
            var popupProfilesLocked2 = new HashSet<int>();
            var popupProfileFiles = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), $"*{PathsProvider.GetExtension<PopupProfile>()}", System.IO.SearchOption.AllDirectories);
            for (var j = 0; j < popupProfileFiles.Length; ++j)
            {
                var path = popupProfileFiles[j];
                var popupProfile = new SaveLoadObjectProto().LoadObject<PopupProfile>(path);
                // Same skip rules as the HUD loop, with the duplicate-Id check folded into one
                // condition.
                if (popupProfile == null || popupProfile.IsBase || popupProfile.IsLocked || popupProfilesLocked2.Contains(popupProfile.Id))
                    continue;

                popupProfile.PackId = options.PackId;
                popupProfile.PackName = options.PackName;

                // Same precedence as for HUDs: hiding the profile wins over hiding its display
                // options.
                if (options.HideHudsPopupsInEditor)
                {
                    popupProfile.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    popupProfile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    popupProfile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                var outputPath = path.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), popupsOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(outputPath));

                if (options.RemoveIfNotPurchased)
                {
                    popupProfile.ShouldBeRemovedIfNotPurchased = true;
                    outputPath = outputPath.Replace(PathsProvider.GetExtension<PopupProfile>(),
                        PathsProvider.GetExtensionLocked<PopupProfile>());
                    File.WriteAllBytes(outputPath, SymmetricCryptHelper.Encrypt(popupProfile.SerializeToBytes(), PacksProvider.Key, PacksProvider.IV));
                }
                else
                    new SaveLoadObjectProto().SaveObject(outputPath, popupProfile);

                popupProfilesLocked2.Add(popupProfile.Id);
                ++popupProfilesLocked;
            }

            // ExpressionStatsLocked comes from the list size, the other three from their separate
            // counters.
            return new LockConfigResult
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudProfilesLocked,
                PopupProfilesLocked = popupProfilesLocked,
                ExpressionStatsLocked = expressionStatsLocked.Count               
            };
        }

        /// <summary>
        /// Maps a source path to its locked output path by swapping the type's source root for
        /// outputDir and its normal extension for the locked one. For example, a file in the Filter
        /// source root's subfolder a becomes outputDir\a\ with the same file name and the locked
        /// extension. Both replacements act on every occurrence of the text anywhere in the path.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            return initialFileName.Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir).Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }
    }
}
