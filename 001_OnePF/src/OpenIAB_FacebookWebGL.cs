/*
 * Defines a single public, read-only store name string.
 */
namespace OnePF
{
    public class OpenIAB_FacebookWebGL {
        /// <summary>
        /// Static readonly, so other assemblies read it at run time.
        /// </summary>
        public static readonly string STORE = "facebook";
    }
}
