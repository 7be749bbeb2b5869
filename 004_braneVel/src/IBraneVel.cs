/*
 * Declares the contract that BraneVel implements: four data operations returning lists of
 * data-contract objects, two of which also answer HTTP GET with JSON, plus two test operations
 * bound to a URI path.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace braneVel
{
    [ServiceContract(Namespace = "http://profiles.example")]
    internal interface IBraneVel
    {
        [OperationContract]
        List<Experiment> GetExperiments();

        [OperationContract]
        List<Metabolite> GetMetabolites(Guid TagList);

        /// <summary>
        /// With no UriTemplate, WebGet takes TagList and metabolite from query-string parameters of
        /// those names.
        /// </summary>
        [OperationContract(Name = "GetMetaboliteProfile")]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        List<MetaboliteProfile> GetMetaboliteProfile(Guid TagList, Guid metabolite);

        [OperationContract(Name = "GetReplicaGroupProfile")]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        List<ReplicaGroupProfile> GetReplicaGroupProfile(Guid TagList, Guid metabolite);

        #region test service
        /// <summary>
        /// The {name} path segment binds to the name argument, and the reply is a bare XML string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "api/{name}/",
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                RequestFormat = WebMessageFormat.Xml)]
        string GetData(string name);

        /// <summary>
        /// Uses the same path as GetData but with PUT, and takes a bare ContactDetails XML element
        /// as the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT",
                UriTemplate = "api/{name}/",
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                RequestFormat = WebMessageFormat.Xml)]
        string PutData(string name, ContactDetails details);
        #endregion
    }
}
