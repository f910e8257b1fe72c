/*
 * Contract for registering Revit external event handlers and raising them by handler type, with a
 * parameter for handlers derived from ParameterizedExternalEventHandler.
 */
using System;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;

namespace Braletor.Galrovio.Revit.Interfaces
{
    public interface IExternalEventService
    {
        bool Raise<T>() where T : IExternalEventHandler;
        bool Raise(Type type);
        bool Raise<THandler, TParameter>(TParameter parameter) where THandler : ParameterizedExternalEventHandler<TParameter>;
        bool Register(IExternalEventHandler handler);
    }
}
