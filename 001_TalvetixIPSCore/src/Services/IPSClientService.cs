/*
 * Fetches the customer, plant, unit and equipment hierarchy from a REST service, and uploads a
 * local file to one equipment item as a multipart form post. Each call builds its path from
 * _baseUrl plus the ids in an IPSRequest, and each method nests one level deeper than the one
 * before. Every request gets a fresh HttpClient whose handler comes from GetCredentials, which
 * reads the stored user name and password at that moment. The list methods deserialize the JSON
 * body into their list wrapper, while UploadFile reports its result through the response status
 * code.
 */
using System;
using System.Threading.Tasks;
using Flurl;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Net;
using System.Net.Http.Headers;
using System.IO;
using Talvetix.IPS.Core.Contracts.Services;
using PCLStorage;
using Talvetix.IPS.Core.Models.IPS;

namespace Talvetix.IPS.Core.Services
{
    public class IPSClientService : IIPSClientService
    {
        #region Private Fields

        private string _baseUrl;
        private string _eulaUrl;
        /// <summary>
        /// Each list call assigns a new client to this field and disposes it when the call ends, so
        /// the field holds nothing usable between calls; UploadFile uses a local client instead.
        /// </summary>
        private HttpClient _httpClient;
        private ICredentialsService _credentialsService;
        private IFileService _fileService;

        #endregion

        #region Constructor

        public IPSClientService(IEnvironmentService environment, ICredentialsService credentialsService, IFileService fileService)
        {
            // Both URLs are read from the environment only here, so an existing instance does not
            // see later environment changes.
            _baseUrl = environment.GetIPSBaseURL();
            _credentialsService = credentialsService;
            _fileService = fileService;
            _eulaUrl = environment.GetIPSEulaURL();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// GetStringAsync throws HttpRequestException on a non-success status, so server errors
        /// reach the caller as exceptions rather than as an empty list.
        /// </summary>
        public async Task<CustomerList> GetCustomers()
        {
            var url = _baseUrl.AppendPathSegment("customers");

            var customers = new CustomerList();

            using (_httpClient = new HttpClient(this.GetCredentials()))
            {
                var response = await _httpClient.GetStringAsync(url);
                customers.Customers = JsonConvert.DeserializeObject<List<Customer>>(response);
            }

            return customers;
        }

        public async Task<PlantList> GetPlants(IPSRequest request)
        {
            // Example: with CustomerId 7 the path becomes _baseUrl/customers/7/plants; GetUnits
            // and GetEquipment extend the same chain with PlantId and UnitId.
            var url = _baseUrl.AppendPathSegment("customers")
                .AppendPathSegment(request.CustomerId)
                .AppendPathSegment("plants");

            var plants = new PlantList();

            using (_httpClient = new HttpClient(this.GetCredentials()))
            {
                var response = await _httpClient.GetStringAsync(url);
                plants.Plants = JsonConvert.DeserializeObject<List<Plant>>(response);
            }

            return plants;
        }

        public async Task<UnitList> GetUnits(IPSRequest request)
        {
            var url = _baseUrl.AppendPathSegment("customers")
                .AppendPathSegment(request.CustomerId)
                .AppendPathSegment("plants")
                .AppendPathSegment(request.PlantId)
                .AppendPathSegment("units");

            var units = new UnitList();

            using (_httpClient = new HttpClient(this.GetCredentials()))
            {
                var response = await _httpClient.GetStringAsync(url);
                units.Units = JsonConvert.DeserializeObject<List<Unit>>(response);
            }

            return units;
        }

        public async Task<EquipmentList> GetEquipment(IPSRequest request)
        {
            var url = _baseUrl.AppendPathSegment("customers")
                .AppendPathSegment(request.CustomerId)
                .AppendPathSegment("plants")
                .AppendPathSegment(request.PlantId)
                .AppendPathSegment("units")
                .AppendPathSegment(request.UnitId)
                .AppendPathSegment("equipment");

            var equipment = new EquipmentList();

            using (_httpClient = new HttpClient(this.GetCredentials()))
            {
                var response = await _httpClient.GetStringAsync(url);
                equipment.Equipment = JsonConvert.DeserializeObject<List<Equipment>>(response);
            }

            return equipment;
        }

        public async Task<Boolean> UploadFile(IPSRequest request, CancellationToken token)
        {

            Url url;
            // A non-empty request.Url is used verbatim and the id fields are ignored; the
            // equipment files path is built from the ids only when Url is null or empty.
            if (!string.IsNullOrEmpty(request.Url))
            {
                url = new Url(request.Url);
            }
            else
            {
                url = _baseUrl.AppendPathSegment("customers")
                .AppendPathSegment(request.CustomerId)
                .AppendPathSegment("plants")
                .AppendPathSegment(request.PlantId)
                .AppendPathSegment("units")
                .AppendPathSegment(request.UnitId)
                .AppendPathSegment("equipment")
                .AppendPathSegment(request.EquipmentId)
                .AppendPathSegment("files");
            }

            // Cancellation is checked once, before any file or network work;
            // ThrowIfCancellationRequested raises OperationCanceledException, so the method throws
            // instead of returning false.
            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            // The boundary is ten dashes followed by the current tick count in lowercase hex, so a
            // tick count of 255 would give ----------ff. The boundary must not appear in the file
            // text, or the server would split the body at that point.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");

            HttpResponseMessage response;
            using (var client = new HttpClient(this.GetCredentials()))
            {
                // Read file data
                using (var fileStream = await _fileService.OpenFile(request.FileName, PCLStorage.FileAccess.Read, CreationCollisionOption.OpenIfExists, token))
                {
                    // The whole file is read into a single string before the post, so memory use
                    // grows with the size of the file.
                    string fileData;
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        fileData = reader.ReadToEnd();
                    }

                    // Generate post objects
                    using (StringContent fileContent = new StringContent(fileData))
                    {
                        // The part headers name the form field ips-mobile and send only the file
                        // name without its directory. They also replace StringContent's default
                        // text/plain type.
                        fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data");
                        fileContent.Headers.ContentDisposition.Name = "ips-mobile";
                        fileContent.Headers.ContentDisposition.FileName = Path.GetFileName(request.FileName);
                        fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/vnd.ms-excel");

                        var multipart = new MultipartFormDataContent(boundary);
                        // The generated Content-Type header is replaced so that it reads exactly
                        // multipart/form-data; boundary= followed by the same string that delimits
                        // the parts.
                        multipart.Headers.Remove("Content-Type");
                        multipart.Headers.Add("Content-Type", "multipart/form-data; boundary=" + boundary);
                        multipart.Add(fileContent);

                        response = await client.PostAsync(new Uri(url), multipart);

                        await response.Content.ReadAsStringAsync();
                    }
                }
            }
            // A non-success status returns false rather than throwing; file and network errors
            // still propagate as exceptions.
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Forwards every request to the inner handler unchanged; GetCredentials places it in front
        /// of the HttpClientHandler that carries the credentials.
        /// </summary>
        public class LoggingHandler : DelegatingHandler
        {
            public LoggingHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
            }

            protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return await base.SendAsync(request, cancellationToken);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called once per request, so the credentials service is queried each time and changed
        /// credentials apply from the next call on.
        /// </summary>
        private LoggingHandler GetCredentials()
        {
            var credentials = _credentialsService.GetCredentials();

            var httpClientHandler = new HttpClientHandler()
            {
                Credentials = new NetworkCredential(credentials.UserName, credentials.Password)
            };

            return new LoggingHandler(httpClientHandler);
        }
        #endregion
    }
}
