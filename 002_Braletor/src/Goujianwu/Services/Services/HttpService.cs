/*
 * Base for services that send RequestData through an IRestService and a response handler, and
 * retry when authentication fails. FetchAsync and ThrowAsync are the entry points: they hand the
 * request to InnerFetch or InnerThrow. Those call RestService.Invoke and notify the authorization
 * service after an AuthorizationRequestData succeeds. On AuthenticationFailedException they clear
 * the token, reset the request and call themselves again. The SpecifyTime helpers stamp a result
 * with the moment its work began; the rest service and handler are set once in a constructor.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Services.Exceptions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Requests;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Services
{
    /// <summary>
    /// Http服务
    /// </summary>
    public abstract class HttpService: RuntimeObject
    {
        #region Constructors

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="restService">Rest服务</param>
        /// <param name="responseHandler">响应处理器</param>
        protected HttpService(IRestService restService, IResponseHandler responseHandler = null)
        {
            RestService = restService;
            // When no handler is passed, the handler is whatever the container registers for
            // IResponseHandler.
            ResponseHandler = responseHandler?? Container.GetService<IResponseHandler>();
        }

        protected HttpService(string type, IResponseHandler responseHandler = null)
        {
            // Picks the rest service by a type key, such as "account", from the container's
            // IRestServiceFactory; if no factory is registered, RestService stays null.
            RestService = Container.GetService<IRestServiceFactory>()?.GetService(type);
            ResponseHandler = responseHandler ?? Container.GetService<IResponseHandler>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// 响应处理器
        /// </summary>
        protected IResponseHandler ResponseHandler { get; }

        /// <summary>
        /// Rest服务
        /// </summary>
        protected IRestService RestService { get; }

        private IAuthorizationService _authorizationService;
        private IAuthorizationService AuthorizationService
        {
            // Looked up in the container on first read and kept in the field; a null lookup is
            // tried again on the next read.
            get { return _authorizationService ?? (_authorizationService = Container.GetService<IAuthorizationService>()); }
        }

        /// <summary>
        /// Counts retries after the first attempt, so a request is sent at most four times.
        /// </summary>
        private int MaxRetryTimes { get; } = 3;

        #endregion
        
        /// <summary>
        /// 获取异步数据
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="request">请求数据</param>
        /// <param name="force">强制刷新，不应用缓存</param>
        /// <param name="exceptionHandler">异常处理器</param>
        /// <returns>数据</returns>
        protected Task<T> FetchAsync<T>(RequestData request, bool force = false, Action<Exception> exceptionHandler = null)
        {
            try
            {
                // InnerFetch is returned without awaiting, so exceptions raised after its first
                // await travel inside the returned task to the caller.
                return  InnerFetch<T>(request, force);
            }
            catch (GoujianwuServiceException e)
            {
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
                throw;
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                Error(e.ToString());
                throw;
            }
        }
        
        /// <summary>
        /// 计时
        /// </summary>
        /// <param name="business"></param>
        /// <returns></returns>
        protected async Task<ResultWrapper<T>> SpecifyTime<T>(Func<Task<ResultWrapper<T>>> business)
        {
            // Taken before the work runs, so the stamped time is when the request began, not when
            // the result arrived.
            var requestTime = DateTime.Now;
            var result = await business.Invoke().ConfigureAwait(false);
            return result.SetTime(requestTime);
        }

        /// <summary>
        /// 计时
        /// </summary>
        /// <param name="business"></param>
        /// <returns></returns>
        protected async Task<ResultWrapper> SpecifyTime(Func<Task<ResultWrapper>> business)
        {
            var requestTime = DateTime.Now;
            var result = await business.Invoke().ConfigureAwait(false);
            return result.SetTime(requestTime);
        }

        /// <summary>
        /// For requests whose response body is not needed; it runs the same retry path as
        /// FetchAsync but passes false for force and returns no data.
        /// </summary>
        protected Task ThrowAsync(RequestData request)
        {
            try
            {
                return  InnerThrow(request);
            }
            catch (GoujianwuServiceException e)
            {
                Error(e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Error(e.ToString());
                throw;
            }
        }
        
        private async Task<T> InnerFetch<T>(RequestData request, bool force = false, int retry = 0)
        {
            try
            {
                var result = await RestService.Invoke<T>(request, ResponseHandler, force);
                // After a successful authorization request, the authorization service is told the
                // token is in place before the result is returned.
                if (request is AuthorizationRequestData)
                {
                    await this.AuthorizationService.TokenAuthorized();
                }
                return result;
            }
            catch (AuthenticationFailedException e)
            {
                // On a rejected authentication the token is cleared, and so is the auth code when
                // the exception message is exactly "invalid authCode", before the request is reset
                // and sent again.
                Container.GetService<IAuthorizationService>()?.ClearToken();
                if (e.Message == "invalid authCode")
                {
                    Container.GetService<ICredentialManager>()?.ClearAuthCode();
                }
                // Example: attempts with retry 0, 1, 2 and 3 may each fail; at retry 3 the check 3
                // < 3 is false, and the failure is wrapped in an Exception "Retry failed" with the
                // original as inner exception.
                if (retry < MaxRetryTimes)
                {
                    return await InnerFetch<T>(request.Reset(), force, ++retry);
                }

                throw new Exception("Retry failed", e);
            }
        }

        private async Task InnerThrow(RequestData request, int retry = 0)
        {
            try
            {
                await RestService.Invoke<object>(request, ResponseHandler, false);
                if (request is AuthorizationRequestData)
                {
                    await this.AuthorizationService.TokenAuthorized();
                }
            }
            catch (AuthenticationFailedException e)
            {
                // Unlike InnerFetch, this path clears only the token, never the auth code, before
                // retrying; the retry limit is the same.
                SimpleContainer.Container.GetService<IAuthorizationService>()?.ClearToken();
                if (retry < MaxRetryTimes)
                {
                    await InnerThrow(request.Reset(), ++retry);
                }
                else
                {
                    throw new Exception("Retry failed", e);
                }

            }
        }
    }
}
