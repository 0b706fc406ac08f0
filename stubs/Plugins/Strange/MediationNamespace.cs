// Plain stand-in for StrangeIoC's namespace strange.extensions.mediation.impl. ObjectSpawner.cs
// names it in a using directive but uses nothing from it, so it only needs to exist.
namespace strange.extensions.mediation.impl
{
    internal static class MediationNamespace
    {
    }
}
