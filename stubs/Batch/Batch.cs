// Stand-in for the Batch SDK's offer server: StartPlugin delivers each offer of offers.json in the
// working folder once (an entry with a "Code" through RedeemURLSuccess), then removes the file.
// The file's format is in README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace Batch
{
    public class Config
    {
        public string AndroidAPIKey;
    }

    public class Resource
    {
        public string Reference, BundleReference;
        public int Quantity;
    }

    public class Feature
    {
        public string Reference, Value, BundleReference;
        public long Ttl;
    }

    public class Offer
    {
        public string Reference, Code;
        public List<Resource> Resources = new List<Resource>();
        public List<Feature> Features = new List<Feature>();
        public List<string> Bundles = new List<string>();
        public Dictionary<string, string> AdditionalParameters = new Dictionary<string, string>();

        public bool HasBundles() { return Bundles.Any(); }
        public bool HasFeatures() { return Features.Any(); }
        public bool HasResources() { return Resources.Any(); }
    }

    public class Unlock
    {
        public event Action<Offer> RedeemAutomaticOffer;
        public event Action<string, Offer> RedeemURLSuccess;

        internal void Deliver(Offer offer)
        {
            if (offer.Code != null)
            {
                if (RedeemURLSuccess != null) RedeemURLSuccess(offer.Code, offer);
            }
            else if (RedeemAutomaticOffer != null)
                RedeemAutomaticOffer(offer);
        }
    }

    public class BatchPlugin : UnityEngine.MonoBehaviour
    {
        public const string OffersFile = "offers.json";
        public Unlock Unlock = new Unlock();

        public void StartPlugin(Config config)
        {
            if (!File.Exists(OffersFile))
                return;
            Offer[] offers = JsonMapper.ToObject<Offer[]>(File.ReadAllText(OffersFile));
            File.Delete(OffersFile);
            foreach (Offer offer in offers)
                Unlock.Deliver(offer);
        }
    }
}
