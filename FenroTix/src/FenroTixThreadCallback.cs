/*
 * Defines an assembly-internal void callback signature that receives a FenroTixThreadWorker.
 */
namespace FenroTix
{
    internal delegate void FenroTixThreadCallback(FenroTixThreadWorker worker);
}
