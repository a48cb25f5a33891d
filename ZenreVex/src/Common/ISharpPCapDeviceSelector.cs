namespace ZenreVex.Common
{
    /// <summary>
    /// Chooses the device a SharpPcap capture reads from.
    /// </summary>
    public interface ISharpPCapDeviceSelector
    {
    }
}
