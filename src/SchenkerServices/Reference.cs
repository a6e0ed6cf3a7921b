namespace RalvoTo.SchenkerServices {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://privpakservices.schenker.nu/", ConfigurationName="SchenkerServices.packageservicesSoap")]
    public interface packageservicesSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/ConsignmentPrint", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        package ConsignmentPrint(long customerID, string password, string barcode, string printer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/ConsignmentPrint", ReplyAction="*")]
        System.Threading.Tasks.Task<package> ConsignmentPrintAsync(long customerID, string password, string barcode, string printer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/ConsignmentReturn", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        package ConsignmentReturn(string countrycode, long customerID, string password, string barcode, string consumername, string consumeraddress1, string consumeraddress2, string consumerpostcode, string consumerlocality, string consumeremail, string consumerID, string reference, string returnproductID, string customername, string printer, string mode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/ConsignmentReturn", ReplyAction="*")]
        System.Threading.Tasks.Task<package> ConsignmentReturnAsync(string countrycode, long customerID, string password, string barcode, string consumername, string consumeraddress1, string consumeraddress2, string consumerpostcode, string consumerlocality, string consumeremail, string consumerID, string reference, string returnproductID, string customername, string printer, string mode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/ConsignmentReturnPrint", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        package ConsignmentReturnPrint(long customerID, string password, string barcode, string printer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/ConsignmentReturnPrint", ReplyAction="*")]
        System.Threading.Tasks.Task<package> ConsignmentReturnPrintAsync(long customerID, string password, string barcode, string printer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/Return", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        package Return(string countrycode, long customerID, string password, string consumername, string consumeraddress1, string consumeraddress2, string consumerpostcode, string consumerlocality, string consumeremail, string consumerID, string reference, string returnproductID, string customername, string printer, string mode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/Return", ReplyAction="*")]
        System.Threading.Tasks.Task<package> ReturnAsync(string countrycode, long customerID, string password, string consumername, string consumeraddress1, string consumeraddress2, string consumerpostcode, string consumerlocality, string consumeremail, string consumerID, string reference, string returnproductID, string customername, string printer, string mode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/NumberSeries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        package NumberSeries(string productID, string countrycode, long customerID, string password, int numoflabels, string customername);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/NumberSeries", ReplyAction="*")]
        System.Threading.Tasks.Task<package> NumberSeriesAsync(string productID, string countrycode, long customerID, string password, int numoflabels, string customername);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/SearchCollectionPoint", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CollectionPoint[] SearchCollectionPoint(long customerID, string key, string serviceID, int paramID, string address, string postcode, string city, int maxhits);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/SearchCollectionPoint", ReplyAction="*")]
        System.Threading.Tasks.Task<CollectionPoint[]> SearchCollectionPointAsync(long customerID, string key, string serviceID, int paramID, string address, string postcode, string city, int maxhits);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/GetCollectionPointInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CollectionPoint[] GetCollectionPointInfo(long customerID, string key, string serviceID, string cpointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/GetCollectionPointInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<CollectionPoint[]> GetCollectionPointInfoAsync(long customerID, string key, string serviceID, string cpointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/test", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void test();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privpakservices.schenker.nu/test", ReplyAction="*")]
        System.Threading.Tasks.Task testAsync();
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://privpakservices.schenker.nu/")]
    public partial class CollectionPoint {
        
        public string CpointID { get; set; }
        
        public string DisplayName { get; set; }
        
        public string AddressLine1 { get; set; }
        
        public string PostCode { get; set; }
        
        public string City { get; set; }
        
        public string CountryCode { get; set; }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://privpakservices.schenker.nu/")]
    public partial class package {
    }
    
    public partial class packageservicesSoapClient : System.ServiceModel.ClientBase<packageservicesSoap> {
        
        public packageservicesSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CollectionPoint[] SearchCollectionPoint(long customerID, string key, string serviceID, int paramID, string address, string postcode, string city, int maxhits) {
            return base.Channel.SearchCollectionPoint(customerID, key, serviceID, paramID, address, postcode, city, maxhits);
        }
        
        public CollectionPoint[] GetCollectionPointInfo(long customerID, string key, string serviceID, string cpointID) {
            return base.Channel.GetCollectionPointInfo(customerID, key, serviceID, cpointID);
        }
    }
}
