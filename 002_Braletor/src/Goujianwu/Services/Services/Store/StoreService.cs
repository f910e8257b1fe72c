/*
 * Uploads a local file to remote storage and returns its numeric store ID, skipping the upload
 * when the server already returns a store for the same MD5. Otherwise it requests an upload policy
 * for the MD5 and name, then posts a multipart form with the policy's fields and the file to the
 * policy host. After an HTTP 200 it registers the policy's object key, MD5 and name to get a new
 * store ID. Every failure is logged and gives null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Requests.Store;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Http;

namespace Braletor.Goujianwu.Services.Services.Store
{
    internal class StoreService : HttpService, IStoreService
    {
        #region Constructors

        public StoreService() : base("business")
        {
        }

        #endregion

        #region Public Methods

        #region IStoreService

        /// <summary>
        /// Store the file who locates in filePath, and return store key.
        /// Store key is used to identify the stored file on the remote server.
        /// </summary>
        /// <param name="filePath">The file path</param>
        /// <returns>Store key</returns>
        public async Task<long?> UploadFile(string filePath)
        {
            // A blank path or a missing file gives null before any request is made.
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                    return null;
                
                if (!File.Exists(filePath))
                    return null;

                // The stream stays open for both the hash and the upload, and is closed when the
                // using block ends.
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    var fileMd5 = fileStream.Md5();

                    // reuse old store file
                    var storeId = (await GetStores(fileMd5)).FirstOrDefault();
                    if (storeId != null)
                    {
                        // skip upload
                        return storeId;
                    }

                    var fileName = Path.GetFileName(filePath);

                    // The policy supplies the upload host, the form fields to post, and the object
                    // key used later to register the file.
                    var policy = await GetUploadPolicy(fileMd5, fileName);
                    if (policy == null)
                    {
                        return null;
                    }

                    /* Execute the file upload via HttpWebRequest */
                    var request = WebRequest.Create(new Uri(policy.Host));
                    request.Method = "POST";
                    request.Timeout = 30 * 60 * 1000; // 30 minutes. Set this due to large file need long time to dealt with.

                    // add form data
                    var formBuilder = new MultiPartFormDataBuilder();
                    // The policy fields are added as form parts first, and the file part is added
                    // last.
                    policy.FormParameters.Keys.ToList().ForEach(key => formBuilder.AddForm(key, policy.FormParameters[key]));
                    formBuilder.AddFile(fileName, fileStream);

                    // The boundary in this header must match the one the builder writes between
                    // parts.
                    request.ContentType = "multipart/form-data; boundary=" + formBuilder.Boundary;

                    using (var inputStream = formBuilder.Build())
                    {
                        // Declares the full body size up front; HttpWebRequest then expects
                        // exactly this many bytes to be written.
                        request.ContentLength = inputStream.Length;

                        var outputStream = request.GetRequestStream();
                        // Rewinds the built body so the copy starts at its first byte, wherever
                        // Build left the position.
                        inputStream.Seek(0, SeekOrigin.Begin);

                        // informed every 10KB
                        var deliveredSection = 0;

                        // total length is actually bigger than filestream length
                        var totalLength = inputStream.Length;

                        // send data
                        inputStream.CopyTo(outputStream, 4096, delivered =>
                        {
                            deliveredSection += 4096;
                            if (deliveredSection >= 10*1024 || delivered >= totalLength)
                            {
                                deliveredSection = 0;
                            }
                        });

                        // The request stream must be closed before GetResponse so that the body is
                        // complete.
                        outputStream.Close();
                        inputStream.Close();
                        formBuilder.Dispose();
                    }

                    // response
                    var response = request.GetResponse();
                    var responseString = response.GetResponseStream().AsString();

                    Debug("OSS Response:\n" + responseString);

                    // check response ok
                    var responseHttp = response as HttpWebResponse;
                    if (responseHttp == null)
                    {
                        Error("response is not a valid http response");
                        return null;
                    }
                    if (responseHttp.StatusCode != HttpStatusCode.OK)
                    {
                        Error($"Fail to upload file {fileName}. http code:{responseHttp.StatusCode}");
                        return null;
                    }

                    // The uploaded object is registered by object key, MD5 and name to get the
                    // store ID that is returned to the caller.
                    var generateIdRequestData = new GenerateStoreIdRequestData()
                    {
                        RequestGenerateStoreIdInfo = new RequestGenerateStoreIdEntity()
                        {
                            ObjectKey = policy.ObjectKey,
                            Md5 = fileMd5,
                            Name = fileName
                        }
                    };

                    storeId = (await FetchAsync<ResponseGenerateStoreIdEntity>(generateIdRequestData).ConfigureAwait(false)).Id;

                    return storeId;
                }
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Fetch store id based on file md5 string.
        /// </summary>
        /// <param name="fileMd5"></param>
        /// <returns>Store ids</returns>
        private async Task<IEnumerable<long?>> GetStores(string fileMd5)
        {
            // Returns an empty array rather than null for a blank MD5 or any failure, so the
            // caller's FirstOrDefault finds no match and goes on to upload.
            try
            {
                if (string.IsNullOrWhiteSpace(fileMd5))
                    return new long?[]{};

                var storeRequestData = new StoreRequestData
                {
                    Md5 = fileMd5
                };

                return await FetchAsync<IEnumerable<long?>>(storeRequestData).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Error(e);
                return new long?[]{};
            }
        }

        private async Task<ResponseOssPolicyEntity> GetUploadPolicy(string fileMd5, string fileName)
        {
            // A blank MD5 or a failed request gives null, which makes UploadFile return null
            // without uploading.
            try
            {
                if (string.IsNullOrWhiteSpace(fileMd5))
                    return null;

                var uploadPolicyRequestData = new OssPolicyRequestData
                {
                    RequestStoreInfo = new RequestStoreEntity
                    {
                        Md5 = fileMd5,
                        Name = fileName
                    }
                };

                return await FetchAsync<ResponseOssPolicyEntity>(uploadPolicyRequestData).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }
        #endregion
    }
}
