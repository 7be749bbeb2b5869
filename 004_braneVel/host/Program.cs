/*
 * Hosts the braneVel service on the app setting Port, with a SOAP endpoint and a web endpoint,
 * then keeps the process alive.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace braneVel.Host
{
    /// <summary>
    /// Self-host of the braneVel service: SOAP at {base}soap, the WebGet/WebInvoke routes at {base}web.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // The trailing slash keeps the relative addresses "soap" and "web" under braneVel/.
            var baseAddress = new Uri(string.Format("http://127.0.0.1:{0}/braneVel/", ConfigurationManager.AppSettings["Port"]));
            var host = new ServiceHost(typeof(BraneVel), baseAddress);
            host.AddServiceEndpoint("braneVel.IBraneVel", new BasicHttpBinding(), "soap");
            host.AddServiceEndpoint("braneVel.IBraneVel", new WebHttpBinding(), "web").Behaviors.Add(new WebHttpBehavior());
            // This must come before Open, because ApplyDispatchBehavior runs as Open builds the
            // dispatchers.
            host.Description.Behaviors.Add(new ErrorHandlerBehavior());
            host.Open();
            Console.WriteLine("listening on {0}", baseAddress);
            // Nothing else keeps the process alive, so the host serves until the process is ended.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
