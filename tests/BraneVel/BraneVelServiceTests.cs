/*
 * Exercises the braneVel web service end to end through a shared ServiceFixture, which runs the
 * host and its database as separate processes. SOAP calls go through CallSoap, which wraps an
 * operation in an envelope and unwraps its Result element. JSON and plain XML routes go through
 * GetJson, Echo and Send. Every helper asserts a 200 reply before parsing, so a failed call stops
 * the test at the request and not at a later parse. The asynchronous test instead calls the
 * Experiment class directly with the fixture's connection string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Linq;
using braneVel;
using Xunit;

namespace Xeml.Tests.BraneVel
{
    /// <summary>
    /// The web service as its users reach it: the self-host under mono over the SQL Server stand-in.
    /// </summary>
    public class BraneVelServiceTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// Tag-list identifiers sent as the TagList argument. Glucose is compared with
        /// Guid.ToString output, which is lowercase, so it is written in lowercase.
        /// </summary>
        const string Drought = "C9F70A44-64AC-4B19-910A-766A53E5975B";
        const string Cold = "3B1A8E52-7D0C-4E61-9F2A-0A1B2C3D4E5F";
        const string Glucose = "d0000000-0000-4000-8000-000000000001";
        /// <summary>
        /// Reply elements are matched by namespace: Soap for the envelope, Service for the
        /// operation wrappers and Contract for data-contract members.
        /// </summary>
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Service = "http://profiles.example";
        static readonly XNamespace Contract = "http://schemas.datacontract.org/2004/07/braneVel";

        readonly ServiceFixture service;

        public BraneVelServiceTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void GetExperimentsOverSoapListsTheExperimentsByStartDateWithTheirUrl()
        {
            // The expected names check the order of the experiments as well as the contents.
            List<XElement> experiments = CallSoap("GetExperiments").Elements(Contract + "Experiment").ToList();

            Assert.Equal(new[] { "Drought stress 2010", "Cold acclimation 2011" }, experiments.Select(e => (string)e.Element(Contract + "Name")));
            Assert.Equal(2, (int)experiments[0].Element(Contract + "ObservationPointsCount"));
            Assert.Equal(3, (int)experiments[0].Element(Contract + "SamplesCount"));
            // The URL joins the service's base address with the experiment's XemlId as a query
            // string.
            Assert.Equal("http://profiles.example/profile/default.aspx?XemlId=e0000000-0000-4000-8000-000000000002",
                (string)experiments[1].Element(Contract + "URL"));
            // A null Description is serialized as an element carrying xsi:nil="true", so the test
            // reads that attribute and not the element's value.
            Assert.Equal("true", (string)experiments[1].Element(Contract + "Description").Attribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil"));
        }

        [Fact]
        public void GetXemlExperimentsAsyncRunsTheQueryAsynchronously()
        {
            IAsyncResult result = Experiment.GetXemlExperimentsAsync(null, null, service.ConnectionString);

            // The query must not finish inside the call.
            Assert.False(result.CompletedSynchronously);
            // The callback completes the IAsyncResult and returns the experiments in the same
            // order the SOAP test expects.
            Assert.Equal(new[] { "Drought stress 2010", "Cold acclimation 2011" }, Experiment.GetXemlExperimentsCallback(result).Select(e => e.Name));
        }

        [Fact]
        public void GetMetabolitesOverSoapKeepsQuantitativeClustersOfGoodQuality()
        {
            // Sucrose is no quantitative cluster in the drought tag list, proline of poor quality in the cold one.
            Assert.Equal(new[] { "Glucose", "Proline" }, MetaboliteNames(Drought));
            Assert.Equal(new[] { "Glucose" }, MetaboliteNames(Cold));
        }

        [Fact]
        public void GetMetaboliteProfileAnswersJsonOverGet()
        {
            List<MetaboliteProfile> profile = GetJson<MetaboliteProfile>("GetMetaboliteProfile?TagList=" + Drought + "&metabolite=" + Glucose);

            // Values are sorted before comparing because the reply's order is not asserted.
            Assert.Equal(new[] { 1.5, 2.5, 6.0 }, profile.Select(p => p.value).OrderBy(v => v));
            Assert.All(profile, p => Assert.Equal(Glucose, p.Metabolite.ToString()));
        }

        [Fact]
        public void GetReplicaGroupProfileAnswersJsonOverGet()
        {
            List<ReplicaGroupProfile> groups = GetJson<ReplicaGroupProfile>("GetReplicaGroupProfile?TagList=" + Drought + "&metabolite=" + Glucose);

            Assert.Equal(new[] { "control", "drought" }, groups.Select(g => g.ReplicaGroup));
            // The profile values are 1.5, 2.5 and 6.0, and the drought mean is 6.0, so control
            // holds 1.5 and 2.5. That gives a mean of 2.0, and squared deviations 0.25 + 0.25
            // divided by n − 1 = 1 give the variance 0.5. Values are compared to six decimal
            // places.
            Assert.Equal(2.0, groups[0].avg, 6);
            Assert.Equal(0.5, groups[0].var, 6);
            Assert.Equal(60.0, groups[0].NumericLevel);
            Assert.Equal("%", groups[0].LevelUnit);
            Assert.Equal(6.0, groups[1].avg, 6);
        }

        [Fact]
        public void TheTestRouteAnswersGetAndPut()
        {
            Assert.Equal("Hello bob!", Echo("GET", null));
            // Without a body the route greets the name from the path. A PUT body that sets SiteUrl
            // adds that URL in brackets.
            Assert.Equal("Hello bob (http://site.example)!", Echo("PUT", "<ContactDetails><SiteUrl>http://site.example</SiteUrl></ContactDetails>"));
        }

        [Fact]
        public void APutBodyWithoutSiteUrlIsRefusedAndTheNextRequestIsAnswered()
        {
            string reply;
            // Goes to the fixture directly, because Send would fail the test on the expected 400.
            HttpStatusCode status = service.Send("PUT", "web/api/bob/", "application/xml", "<ContactDetails></ContactDetails>", out reply);

            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Contains("SiteUrl", reply);
            // A second request after the refused one shows the host keeps serving.
            Assert.Equal("Hello ann!", XElement.Parse(Send("GET", "web/api/ann/", null)).Value);
        }

        string Echo(string method, string body)
        {
            return XElement.Parse(Send(method, "web/api/bob/", body)).Value;
        }

        IEnumerable<string> MetaboliteNames(string tagList)
        {
            // Names are sorted so the assertions do not depend on the order in which the service
            // returns clusters.
            return CallSoap("GetMetabolites", new XElement(Service + "TagList", tagList))
                .Elements(Contract + "Metabolite").Select(m => (string)m.Element(Contract + "name")).OrderBy(n => n);
        }

        XElement CallSoap(string operation, params object[] arguments)
        {
            XElement envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Service + operation, arguments)));
            string reply;
            // The operation name doubles as the SOAPAction, which the fixture prefixes with the
            // contract namespace.
            Assert.Equal(HttpStatusCode.OK, service.Send("POST", "soap", "text/xml; charset=utf-8", envelope.ToString(), out reply, operation));
            // Follows the wrapped reply shape Body / {operation}Response / {operation}Result. A
            // missing level throws NullReferenceException.
            return XElement.Parse(reply).Element(Soap + "Body").Element(Service + operation + "Response").Element(Service + operation + "Result");
        }

        List<T> GetJson<T>(string query)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<T>));
            // The reply text is turned back into UTF-8 bytes because the serializer reads from a
            // stream.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(Send("GET", "web/" + query, null))))
                return (List<T>)serializer.ReadObject(stream);
        }

        string Send(string method, string path, string body)
        {
            string reply;
            Assert.Equal(HttpStatusCode.OK, service.Send(method, path, "application/xml", body, out reply));
            return reply;
        }
    }
}
