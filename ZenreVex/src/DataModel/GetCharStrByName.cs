namespace ZenreVex.DataModel
{
    public partial class GetCharStrByName : IGetCharacterticString
    {
    }
}
