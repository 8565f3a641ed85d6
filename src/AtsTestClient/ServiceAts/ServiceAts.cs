using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace AtsTestClient.ServiceAts
{
    /// <summary>
    /// Client proxy of the ATS web service (web reference ServiceAts); the service's address is
    /// the ServiceAtsUrl setting.
    /// </summary>
    [WebServiceBinding(Name = "ServiceAtsSoap", Namespace = "http://tempuri.org/")]
    public class ServiceAts : SoapHttpClientProtocol
    {
        public ServiceAts()
        {
            this.Url = ConfigurationManager.AppSettings["ServiceAtsUrl"];
        }

        [SoapDocumentMethod("http://tempuri.org/IsAllowedZone", RequestNamespace = "http://tempuri.org/",
            ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsAllowedZone()
        {
            object[] results = this.Invoke("IsAllowedZone", new object[0]);
            return (bool)results[0];
        }
    }
}
