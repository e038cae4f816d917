/*
 * An empty public class in Fabric.Internal, with no fields or methods.
 */
using UnityEngine;

namespace Fabric.Internal
{
    public class FabricSymbolLinker
    {
    }
}
