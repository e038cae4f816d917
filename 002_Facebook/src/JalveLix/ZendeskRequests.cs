using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace JalveLix
{
    /// <summary>
    /// WebClient whose requests get a timeout and install the certificate callback below.
    /// </summary>
    public class VelleTro : System.Net.WebClient
    {
        public float TimeOutSeconds = 10f;
        
        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            // This sets the process-wide callback, so it applies to every request that goes
            // through ServicePointManager, not only this client.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            System.Net.WebRequest w = base.GetWebRequest(uri);
            // Seconds to milliseconds: 10f gives 10000.
            w.Timeout = (int)(TimeOutSeconds * 1000);
            return w;
        }
    
        private bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) 
        {
            if (sslPolicyErrors == SslPolicyErrors.None) 
            {
                return true;
            }

            // Any error other than chain errors, such as a name mismatch or a missing certificate,
            // is rejected at once.
            if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != SslPolicyErrors.None)
            {
                return false;
            }
        
            bool isOk = true;
            // If there are errors in the certificate chain, look at each error to determine the cause.
            foreach (X509ChainStatus status in chain.ChainStatus) 
            {
                // A RevocationStatusUnknown status is tolerated; any other status triggers a
                // rebuild with online revocation checks on the whole chain and a one-minute
                // retrieval timeout.
                if (status.Status != X509ChainStatusFlags.RevocationStatusUnknown) 
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    // The first failed rebuild stops the loop and rejects; a chain with no
                    // statuses stays accepted.
                    isOk = chain.Build((X509Certificate2)certificate);
                    if (!isOk)
                    {
                        break;
                    }
                }
            }
            return isOk;
        }
    }
    
    /// <summary>
    /// Help-center requests; each call blocks until DownloadString returns, throws or times out.
    /// </summary>
    public class ZendeskRequests 
	{
        private readonly string Api;
        
        public ZendeskRequests ()
        {
            // Paths are appended with no separator, so this base URL must end with "/".
            Api = SelnoDexSettings.GetZendeskApiUrl();
        }

        public IFuture<string> Test()
        {
            var fut = new Future<string>();
            fut.Process(delegate
            {
                var url = Api + "articles/208232185.json";
                
                using (var wClient = new VelleTro()) // VelleTro to avoid the "Unable to set the SecurityProtocol or timeout to an HttpWebRequest" error with some devices
                {
                    wClient.Encoding = Encoding.UTF8;
                    var response = wClient.DownloadString(url);
                    return response;
                }
            });
            return fut;
        }

        public GetCategoriesResponse GetCategories()
        {
            var url = Api + "categories.json";
            using (var wClient = new VelleTro()) // VelleTro to avoid the "Unable to set the SecurityProtocol or timeout to an HttpWebRequest" error with some devices
            {
                wClient.Encoding = Encoding.UTF8;
                var response = wClient.DownloadString(url);
                // JsonUtility fills only fields whose names match the response class; missing
                // fields keep their defaults.
                GetCategoriesResponse jsonResponse = JsonUtility.FromJson<GetCategoriesResponse>(response);
                
                return jsonResponse;
            }
        }
        
        public GetSectionsResponse GetSections(long categoryId)
        {
            var url = String.Format("{0}categories/{1}/sections.json", Api, categoryId);
            using (var wClient = new VelleTro()) // VelleTro to avoid the "Unable to set the SecurityProtocol or timeout to an HttpWebRequest" error with some devices
            {
                wClient.Encoding = Encoding.UTF8;
                var response = wClient.DownloadString(url);
                GetSectionsResponse jsonResponse = JsonUtility.FromJson<GetSectionsResponse>(response);

                return jsonResponse;
            }
        }

        public GetArticlesResponse GetArticles(long sectionId)
        {
            var url = String.Format("{0}sections/{1}/articles.json", Api, sectionId);
            using (var wClient = new VelleTro()) // VelleTro to avoid the "Unable to set the SecurityProtocol or timeout to an HttpWebRequest" error with some devices
            {
                wClient.Encoding = Encoding.UTF8;
                var response = wClient.DownloadString(url);
                GetArticlesResponse jsonResponse = JsonUtility.FromJson<GetArticlesResponse>(response);
                
                return jsonResponse;
            }
        }
    }
}
