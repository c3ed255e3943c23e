/*
 * Declares the handler that AY_EventDispatcher calls with the dispatched AY_Event.
 */
namespace RalbeVex.Public
{
    public delegate void AY_EventHandler(AY_Event evt);
}
