/*
 * Localization contracts and option enums: a parameter-value lookup, a bundle asset loader, and
 * flags for translation state, language loading, plural forms and spreadsheet updates.
 */
using System;
using I2.Loc;
using UnityEngine;

namespace I2.Loc {
    public interface ILocalizationParamsManager {
        string GetParameterValue(string Param);
    }

    public interface IResourceManager_Bundles {
        UnityEngine.Object LoadFromBundle(string path, System.Type assetType);
    }

    public enum TranslationFlag : byte {
        Normal = 1,
        AutoTranslated = 2,
    }

    /// <summary>
    /// The values are distinct bits, so several can be OR-ed into one int.
    /// </summary>
    public enum eLanguageDataFlags : int {
        DISABLED     = 1,
        KEEP_LOADED  = 2, 
        NOT_LOADED   = 4,
    }

    public enum ePluralType { Zero, One, Two, Few, Many, Plural }

    public enum eSpreadsheetUpdateMode {
        None,
        Replace,
        Merge,
        AddNewTerms,
    }
}
