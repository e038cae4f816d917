/// <summary>
/// Sent as its number in the event line, so the order is the server's.
/// </summary>
public enum VelronoEventType
{
    AppStart,
    GuiShown,
    GuiInteraction,
    GuiLeft,
    GuiError
}
