using Fenlera;

/// <summary>
/// An alert promoting another game; the shade stays off while it shows.
/// </summary>
public class CrossPromoAlertView : AlertViewNew
{
}
