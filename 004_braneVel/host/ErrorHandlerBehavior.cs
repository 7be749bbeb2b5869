using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace braneVel.Host
{
    /// <summary>
    /// Answers a failed request on the web endpoint with a plain-text error reply (400 for a body or
    /// query value that does not deserialize, else 500); Mono cannot write its own fault there and
    /// ends the process.
    /// </summary>
    class ErrorHandlerBehavior : IServiceBehavior, IErrorHandler
    {
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// Logs the error; false lets the dispatcher go on to ask for the reply.
        /// </summary>
        public bool HandleError(Exception error)
        {
            Console.Error.WriteLine(error.GetBaseException().Message);
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (version != MessageVersion.None)
                return;
            bool badRequest = error is SerializationException || error is XmlException || error is FormatException;
            fault = Message.CreateMessage(version, (string)null, error.Message);
            fault.Properties[HttpResponseMessageProperty.Name] = new HttpResponseMessageProperty
            {
                StatusCode = badRequest ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError
            };
            fault.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Xml);
        }
    }
}
