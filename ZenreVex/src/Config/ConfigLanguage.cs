using System;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The interface languages a user can choose.
    /// </summary>
    public enum Languages
    {
        English,
        Русский
    }

    /// <summary>
    /// The interface language: the user's choice, or the default one while none is stored.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        private static ConfigLanguage _instance;

        [ProtoMember(1)]
        public Languages? CustomLanguage;

        public Localization.Language Language => (CustomLanguage ?? LanguageHelper.GetDefaultLanguage()) == Languages.English ? Localization.Language.English : Localization.Language.Russian;

        public static ConfigLanguage I => _instance ?? (_instance = new ConfigLanguage().Load());
    }
}
