/*
 * Exposes the service contract as a WCF service. Each data operation reads the gmdConnectionString
 * setting and passes it, with the caller's Guid arguments, to a static loader on the matching data
 * class. GetData and PutData only format a greeting from their inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace braneVel
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class BraneVel : IBraneVel
    {
        #region IBraneVel Members

        List<Experiment> IBraneVel.GetExperiments()
        {
            // The loaders are lazy iterators, so ToList is what actually runs the query. Reading
            // to the end also runs their finally blocks, which closes the connection before the
            // list is returned.
            return Experiment.GetExperiments(braneVel.Properties.Settings.Default.gmdConnectionString).ToList();
        }
        List<Metabolite> IBraneVel.GetMetabolites(Guid TagList)
        {
            return Metabolite.GetMetabolites(TagList, braneVel.Properties.Settings.Default.gmdConnectionString).ToList();
        }
        List<MetaboliteProfile> IBraneVel.GetMetaboliteProfile(Guid TagList, Guid metabolite)
        {
            return MetaboliteProfile.GetMetaboliteProfile(TagList, metabolite, braneVel.Properties.Settings.Default.gmdConnectionString).ToList();
        }
        List<ReplicaGroupProfile> IBraneVel.GetReplicaGroupProfile(Guid TagList, Guid metabolite)
        {
            return ReplicaGroupProfile.GetReplicaGroupProfile(TagList, metabolite, braneVel.Properties.Settings.Default.gmdConnectionString).ToList();
        }

        public string GetData(string name)
        {
            return string.Format("Hello {0}!", name);
        }

        public string PutData(string name, ContactDetails details)
        {
            // Throws NullReferenceException when details is null.
            return string.Format("Hello {0} ({1})!", name, details.SiteUrl);
        }

        #endregion
    }

    [DataContract(Name = "ContactDetails", Namespace = "")]
    public class ContactDetails
    {
        [DataMember(IsRequired = true)]
        public string SiteUrl { get; set; }
    }

}
