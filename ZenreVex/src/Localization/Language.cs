namespace ZenreVex.Localization
{
    /// <summary>
    /// A language the program's texts are localized to.
    /// </summary>
    public enum Language
    {
        English,
        Russian
    }
}
