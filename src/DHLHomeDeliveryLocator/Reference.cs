/*
 * Client side of a SOAP service that takes a postal code, city name, delivery type and customer
 * number and answers with service options. The DhlHomeDeliveryLocator contract declares one
 * operation, GetServiceOptions, and DhlHomeDeliveryLocatorClient passes each call to a WCF
 * channel. The credentials and the request are written with XmlSerializer in the service's XML
 * namespace.
 */
namespace DHLHomeDeliveryLocatorNS {
    using System;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dhl.com/HomeDeliveryLocator/", ConfigurationName="DHLHomeDeliveryLocatorNS.DhlHomeDeliveryLocator")]
    public interface DhlHomeDeliveryLocator {
        
        /// <summary>
        /// Action is sent as the SOAP action of the call, ReplyAction "*" accepts a reply under any
        /// action, and SupportFaults has XmlSerializer read and write the service's faults as well.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dhl.com/HomeDeliveryLocator/GetServiceOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ServiceOptionsResponse GetServiceOptions(Credentials credentials, ServiceOptionsRequest request);
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.dhl.com/HomeDeliveryLocator/")]
    public partial class Credentials {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.dhl.com/HomeDeliveryLocator/")]
    public enum DeliveryType {
        
        Delivery,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.dhl.com/HomeDeliveryLocator/")]
    public partial class ServiceOptionsRequest {
        
        public string PostCode { get; set; }
        
        public string PostCodeCityName { get; set; }
        
        public DeliveryType DeliveryType { get; set; }
        
        public string CustomerNumber { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.dhl.com/HomeDeliveryLocator/")]
    public partial class ServiceOptionsResponse {
    }
    
    public partial class DhlHomeDeliveryLocatorClient : System.ServiceModel.ClientBase<DhlHomeDeliveryLocator> {
        
        /// <summary>
        /// With no arguments, ClientBase takes its endpoint from the application's configuration,
        /// under the contract's ConfigurationName.
        /// </summary>
        public DhlHomeDeliveryLocatorClient() {
        }
        
        public ServiceOptionsResponse GetServiceOptions(Credentials credentials, ServiceOptionsRequest request) {
            return base.Channel.GetServiceOptions(credentials, request);
        }
    }
}
