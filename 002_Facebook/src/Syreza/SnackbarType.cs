namespace Syreza
{
    /// <summary>
    /// Picks the snackbar prefab: info, error or gift.
    /// </summary>
    public enum SnackbarType
    {
        Info,
        Error,
        Gift
    }
}
