/*
 * Keeps one Revit ExternalEvent and one handler for each handler runtime type, so work can be
 * queued by type. Register must run first for a type. The Raise overloads look that type up, can
 * set the handler's parameter, and report whether Revit took the request.
 */
using System;
using System.Collections.Concurrent;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Galrovio.Revit.Interfaces;

namespace Braletor.BelbeNo
{
    internal class ExternalEventService : IExternalEventService
    {
        private ConcurrentDictionary<Type, ExternalEvent> Events { get; } = new ConcurrentDictionary<Type, ExternalEvent>();
        private ConcurrentDictionary<Type, IExternalEventHandler> Handlers { get; } = new ConcurrentDictionary<Type, IExternalEventHandler>();

        private ExternalEventService()
        {
        }

        public bool Raise<T>() where T : IExternalEventHandler
        {
            return this.Raise(typeof(T));
        }

        public bool Raise(Type type)
        {
            // An unregistered type returns false instead of throwing on the dictionary lookup.
            return this.Events.ContainsKey(type) && this.PrivateRaise(type);
        }

        public bool Raise<THandler, TParameter>(TParameter parameter) where THandler : ParameterizedExternalEventHandler<TParameter>
        {
            var type = typeof(THandler);

            if (!this.Handlers.ContainsKey(type) || !this.Events.ContainsKey(type))
            {
                return false;
            }

            if (!(this.Handlers[type] is THandler handler))
            {
                return false;
            }

            // Each type has only one stored handler, so it keeps only the latest parameter, and
            // that is the value Execute sees when Revit later runs it.
            handler.EventParameter = parameter;
            return this.PrivateRaise(type);
        }

        public bool Register(IExternalEventHandler handler)
        {
            var type = handler.GetType();
            var externalEvent = ExternalEvent.Create(handler);

            // Registering the same type again replaces both the event and the handler.
            this.Events.AddOrUpdate(type, externalEvent, (t, e) => externalEvent);
            this.Handlers.AddOrUpdate(type, handler, (t, e) => handler);

            return true;
        }

        private bool PrivateRaise(Type type)
        {
            switch (this.Events[type].Raise())
            {
                case ExternalEventRequest.Accepted:
                // Pending means an earlier raise of this event is still waiting, so it counts as
                // success too.
                case ExternalEventRequest.Pending:
                    return true;
                case ExternalEventRequest.Denied:
                case ExternalEventRequest.TimedOut:
                    return false;
                default:
                    return false;
            }
        }
    }
}
