/*
 * Turns a delegate and a fixed parameter into a Revit external event handler. Execute passes
 * Revit's UIApplication and the stored parameter to the delegate, and does nothing if the delegate
 * is null.
 */
using System;
using Autodesk.Revit.UI;

namespace Braletor.Galrovio.Revit.EventHandlers
{
    class DelegateExternalEventHandler<T> : IExternalEventHandler
    {
        /// <summary>
        /// Without a given name, a fresh GUID string makes each instance's name distinct.
        /// </summary>
        internal DelegateExternalEventHandler(T parameter, Action<UIApplication, T> handler) : this(parameter, handler, Guid.NewGuid().ToString())
        {
        }

        internal DelegateExternalEventHandler(T parameter, Action<UIApplication, T> handler, string name)
        {
            Parameter = parameter;
            Handler = handler;
            Name = name;
        }

        private Action<UIApplication, T> Handler { get; }
        private string Name { get; }
        private T Parameter { get; }

        public void Execute(UIApplication app)
        {
            Handler?.Invoke(app, Parameter);
        }

        public string GetName()
        {
            return Name;
        }
    }
}
