using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// Products, wallet and purchases on the game's backend.
    /// </summary>
    public static class Commerce
    {
        private static CommerceMethods Methods
        {
            get { return Singleton<SpitfireProvider>.Instance.Commerce; }
        }

        public static void RequestProducts()
        {
            Methods.RequestProducts();
        }
    }
}
