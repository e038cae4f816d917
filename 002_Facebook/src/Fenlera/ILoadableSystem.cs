namespace Fenlera
{
    /// <summary>
    /// A system that SystemLoader starts once every system it depends on has loaded.
    /// </summary>
    public interface ILoadableSystem
    {
        bool IsLoaded();
        void StartLoad();
        ILoadableSystem[] GetDependencies();
    }
}
