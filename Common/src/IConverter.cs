namespace Common
{
    /// <summary>
    /// Converts an object of one type into another.
    /// </summary>
    public interface IConverter<TIn, TOut>
    {
        TOut Convert(TIn obj);
    }
}
