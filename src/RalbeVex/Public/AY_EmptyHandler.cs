/*
 * Declares the parameterless handler that AY_EventDispatcher calls without the event.
 */
namespace RalbeVex.Public
{
    public delegate void AY_EmptyHandler();
}
