/*
 * Fetches a configuration response from a remote service in two steps run one after the other: it
 * first gets an authentication result for the request's SignOn, Pcc and Host, then uses its login
 * name and services token to build a configuration service client and call GetConfiguration with
 * the stored request. Callers attach success and error callbacks through the fluent With...
 * methods before calling GetConfigurationServiceResponse, which blocks by starting and waiting on
 * each task in turn. An exception from either step, including the AggregateException that Wait
 * raises for a faulted task, goes to the error callback instead of the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Fenvato.Smartpoint.Helpers;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference;

namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Dispatchers
{
    class GetConfigUpdateDispatcher
    {
        private readonly double frequency;
        /// <summary>
        /// Created empty in the constructor and exposed through ResulUpdateSettings so a caller can
        /// read or replace it; nothing in this class appends to it.
        /// </summary>
        private StringBuilder resulUpdateSettings;
        private string configurationFile;

        private Action<GetConfigurationResponse> okHandler;
        private Action<Exception> errorHandler;

        private GetConfigurationRequest request;


        public GetConfigUpdateDispatcher(double freq, GetConfigurationRequest requestInfo)
        {
            this.resulUpdateSettings = new StringBuilder();

            this.frequency = freq;
            this.Request = requestInfo;
            // Resolved once at construction from the folder of the executing assembly.
            this.configurationFile = GetConfigFilePath();
        }

        public StringBuilder ResulUpdateSettings
        {
            get { return this.resulUpdateSettings; }
            set { this.resulUpdateSettings = value; }
        }

        private GetConfigurationRequest Request { get => this.request; set => this.request = value; }

        /// <summary>
        /// Returns this so calls chain, e.g. new GetConfigUpdateDispatcher(f,
        /// r).WithSuccesfulHandler(a).WithErrorHandler(b); calling it again replaces the earlier
        /// handler.
        /// </summary>
        public GetConfigUpdateDispatcher WithSuccesfulHandler(Action<GetConfigurationResponse> handler)
        {
            this.okHandler = handler;
            return this;
        }

        public GetConfigUpdateDispatcher WithErrorHandler(Action<Exception> handler)
        {
            this.errorHandler = handler;
            return this;
        }

        internal void GetConfigurationServiceResponse()
        {
            try
            {
                var stopWatch = new Stopwatch();
                stopWatch.Start();

                var taskGetToken =
                        new Task<AuthenticationServiceReference.MarketplaceUserData>(
                            () => Helpers.AuthenticationHelper.GetAuthenticationWebClient(this.Request.SignOn, this.Request.Pcc, this.Request.Host));
                var taskGetConfigServiceClient = new Task<GetConfigurationResponse>(
                                    () =>
                                    {
                                        // Reading taskGetToken.Result here does not block, because
                                        // this task is only started after taskGetToken.Wait has
                                        // returned.
                                        var serviceInstance = Helpers.ConfigurationHelper.GetConfigurationServiceClient(taskGetToken.Result.MarketplaceUserInfo.LoginName, taskGetToken.Result.ServicesToken);
                                        var response = serviceInstance.GetConfiguration(this.Request);
                                        return response;
                                    }

                                );

                taskGetToken.Start();
                taskGetToken.Wait();
                taskGetConfigServiceClient.Start();
                taskGetConfigServiceClient.Wait();

                // The handler runs on the calling thread; if it throws, the catch below passes
                // that exception to the error handler and the timing log is skipped.
                this.OnSuccesful(taskGetConfigServiceClient.Result);

                stopWatch.Stop();
                Tracing.LogInformation(string.Format("{0} Get for Smartpoint Updates request took {1} seconds",
                                                     Properties.Resources.PLUGINNAME,
                                                     stopWatch.Elapsed));
            }
            catch (Exception exception)
            {
                this.OnError(exception);
            }
        }

        /// <summary>
        /// With no handler attached, the response is dropped without notice.
        /// </summary>
        private void OnSuccesful(GetConfigurationResponse response)
        {
            if (this.okHandler != null)
            {
                this.okHandler(response);
            }
        }

        /// <summary>
        /// With no handler attached, the exception is dropped and the caller never sees the
        /// failure.
        /// </summary>
        private void OnError(Exception exception)
        {
            if (this.errorHandler != null)
            {
                this.errorHandler(exception);
            }

        }

        private string GetConfigFilePath()
        {
            var executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var configFile = Path.Combine(executingDirectory, @"0005.00.ConfigurationServiceClient.config");
            return configFile;
        }
    }
}
