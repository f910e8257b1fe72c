/*
 * Base for services that call a REST host: each instance owns its own client and relays that
 * client's status reports as the ServiceStatusChanged event. Get, GetAsync and Send wrap every
 * call so that failures are logged and handed to an optional callback rather than propagating.
 */
using System;
using System.Threading.Tasks;
using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.Events;
using Braletor.JalneBex.Goujianwu.Services.Exceptions;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Services
{
    internal abstract class BaseService : LogObject
    {
        protected BaseService()
        {
            Service = new RestClient(Constants.ServiceHost, OnServiceStatusChanged);
            ResponseHandler = new GoujianwuResponseHandler();
        }

        private IRestService Service { get; }

        protected IResponseHandler ResponseHandler { get; }

        public event EventHandler<ServiceStatusChangedEventArgs> ServiceStatusChanged;

        private void OnServiceStatusChanged(ServiceStatus status)
        {
            // The null-conditional call means status reports are simply dropped while no one is
            // subscribed.
            ServiceStatusChanged?.Invoke(this, new ServiceStatusChangedEventArgs(status));
        }

        protected T Get<T>(RequestData data, bool force = false, Action<Exception> exceptionHandler = null)
        {
            try
            {
                return Service.Invoke<T>(data, ResponseHandler, force);
            }
            catch (AuthenticationFailedException e)
            {
                // After an authentication failure, the stored virtual user is cleared before the
                // caller's handler runs.
                VirtualUser.ClearVirtualUser();
                // The handler runs before logging, so if it throws, nothing is logged and its
                // exception leaves this method.
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
            }
            catch (GoujianwuServiceException e)
            {
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
            }
            // Reached only after a caught failure. It yields null for reference types and zero for
            // numbers, so callers cannot tell a failure from a genuine default result.
            return default(T);
        }

        protected Task<T> GetAsync<T>(RequestData request, bool force = false, Action<Exception> exceptionHandler = null)
        {
            // Because Get catches service errors, the task normally completes with default(T)
            // instead of faulting.
            return Task.Factory.StartNew(data => Get<T>(request, force, exceptionHandler), request);
        }

        protected void Send(RequestData data, Action<Exception> exceptionHandler = null)
        {
            try
            {
                // Uses object as the result type and never forces, so any response value is
                // discarded.
                Service.Invoke<object>(data, ResponseHandler, false);
            }
            catch (AuthenticationFailedException e)
            {
                VirtualUser.ClearVirtualUser();
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
            }
            catch (GoujianwuServiceException e)
            {
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
            }
        }
    }
}
