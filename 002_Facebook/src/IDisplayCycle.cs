/// <summary>
/// A screen's controller, told when its screen is about to show or hide and when it has.
/// </summary>
public interface IDisplayCycle
{
    void OnWillShow();
    void OnShow();
    void OnWillHide();
    void OnHide();
}
