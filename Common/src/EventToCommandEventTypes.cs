namespace Common
{
    /// <summary>
    /// The event on which EventToCommand fires its command.
    /// </summary>
    public enum EventToCommandEventTypes
    {
        MouseEnter,
        MouseLeftButtonDown,
        MouseLeave,
        LostFocus
    }
}
