using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace RalvoTo.DHLToolBoxPickup
{
    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_RequestedPackagesType : INotifyPropertyChanged
    {

        private decimal weightField;

        private docTypeRef_DimensionsType dimensionsField;

        private string customerReferencesField;

        private string numberField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Weight
        {
            get
            {
                return this.weightField;
            }
            set
            {
                this.weightField = value;
                this.RaisePropertyChanged("Weight");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_DimensionsType Dimensions
        {
            get
            {
                return this.dimensionsField;
            }
            set
            {
                this.dimensionsField = value;
                this.RaisePropertyChanged("Dimensions");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string CustomerReferences
        {
            get
            {
                return this.customerReferencesField;
            }
            set
            {
                this.customerReferencesField = value;
                this.RaisePropertyChanged("CustomerReferences");
            }
        }

        [XmlAttribute(DataType = "integer")]
        public string number
        {
            get
            {
                return this.numberField;
            }
            set
            {
                this.numberField = value;
                this.RaisePropertyChanged("number");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_PackagesType : INotifyPropertyChanged
    {

        private docTypeRef_RequestedPackagesType[] requestedPackagesField;

        [XmlElement("RequestedPackages", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public docTypeRef_RequestedPackagesType[] RequestedPackages
        {
            get
            {
                return this.requestedPackagesField;
            }
            set
            {
                this.requestedPackagesField = value;
                this.RaisePropertyChanged("RequestedPackages");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_AddressType : INotifyPropertyChanged
    {

        private string streetLinesField;

        private string streetNameField;

        private string streetNumberField;

        private string streetLines2Field;

        private string streetLines3Field;

        private string cityField;

        private string stateOrProvinceCodeField;

        private string postalCodeField;

        private string countryCodeField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string StreetLines
        {
            get
            {
                return this.streetLinesField;
            }
            set
            {
                this.streetLinesField = value;
                this.RaisePropertyChanged("StreetLines");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string StreetName
        {
            get
            {
                return this.streetNameField;
            }
            set
            {
                this.streetNameField = value;
                this.RaisePropertyChanged("StreetName");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string StreetNumber
        {
            get
            {
                return this.streetNumberField;
            }
            set
            {
                this.streetNumberField = value;
                this.RaisePropertyChanged("StreetNumber");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string StreetLines2
        {
            get
            {
                return this.streetLines2Field;
            }
            set
            {
                this.streetLines2Field = value;
                this.RaisePropertyChanged("StreetLines2");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string StreetLines3
        {
            get
            {
                return this.streetLines3Field;
            }
            set
            {
                this.streetLines3Field = value;
                this.RaisePropertyChanged("StreetLines3");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string City
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
                this.RaisePropertyChanged("City");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string StateOrProvinceCode
        {
            get
            {
                return this.stateOrProvinceCodeField;
            }
            set
            {
                this.stateOrProvinceCodeField = value;
                this.RaisePropertyChanged("StateOrProvinceCode");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string PostalCode
        {
            get
            {
                return this.postalCodeField;
            }
            set
            {
                this.postalCodeField = value;
                this.RaisePropertyChanged("PostalCode");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string CountryCode
        {
            get
            {
                return this.countryCodeField;
            }
            set
            {
                this.countryCodeField = value;
                this.RaisePropertyChanged("CountryCode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_ContactType : INotifyPropertyChanged
    {

        private string personNameField;

        private string companyNameField;

        private string phoneNumberField;

        private string emailAddressField;

        private string mobilePhoneNumberField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token", Order = 0)]
        public string PersonName
        {
            get
            {
                return this.personNameField;
            }
            set
            {
                this.personNameField = value;
                this.RaisePropertyChanged("PersonName");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token", Order = 1)]
        public string CompanyName
        {
            get
            {
                return this.companyNameField;
            }
            set
            {
                this.companyNameField = value;
                this.RaisePropertyChanged("CompanyName");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token", Order = 2)]
        public string PhoneNumber
        {
            get
            {
                return this.phoneNumberField;
            }
            set
            {
                this.phoneNumberField = value;
                this.RaisePropertyChanged("PhoneNumber");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token", Order = 3)]
        public string EmailAddress
        {
            get
            {
                return this.emailAddressField;
            }
            set
            {
                this.emailAddressField = value;
                this.RaisePropertyChanged("EmailAddress");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token", Order = 4)]
        public string MobilePhoneNumber
        {
            get
            {
                return this.mobilePhoneNumberField;
            }
            set
            {
                this.mobilePhoneNumberField = value;
                this.RaisePropertyChanged("MobilePhoneNumber");
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_ContactInfoType : INotifyPropertyChanged
    {

        private docTypeRef_ContactType contactField;

        private docTypeRef_AddressType addressField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ContactType Contact
        {
            get
            {
                return this.contactField;
            }
            set
            {
                this.contactField = value;
                this.RaisePropertyChanged("Contact");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_AddressType Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
                this.RaisePropertyChanged("Address");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_ShipType : INotifyPropertyChanged
    {

        private docTypeRef_ContactInfoType shipperField;

        private docTypeRef_ContactInfoType pickupField;

        private docTypeRef_ContactInfoType bookingRequestorField;

        private docTypeRef_ContactInfoType recipientField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ContactInfoType Shipper
        {
            get
            {
                return this.shipperField;
            }
            set
            {
                this.shipperField = value;
                this.RaisePropertyChanged("Shipper");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ContactInfoType Pickup
        {
            get
            {
                return this.pickupField;
            }
            set
            {
                this.pickupField = value;
                this.RaisePropertyChanged("Pickup");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ContactInfoType BookingRequestor
        {
            get
            {
                return this.bookingRequestorField;
            }
            set
            {
                this.bookingRequestorField = value;
                this.RaisePropertyChanged("BookingRequestor");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ContactInfoType Recipient
        {
            get
            {
                return this.recipientField;
            }
            set
            {
                this.recipientField = value;
                this.RaisePropertyChanged("Recipient");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_CommoditiesType : INotifyPropertyChanged
    {

        private string numberOfPiecesField;

        private string descriptionField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string NumberOfPieces
        {
            get
            {
                return this.numberOfPiecesField;
            }
            set
            {
                this.numberOfPiecesField = value;
                this.RaisePropertyChanged("NumberOfPieces");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
                this.RaisePropertyChanged("Description");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_InternationDetailType : INotifyPropertyChanged
    {

        private docTypeRef_CommoditiesType commoditiesField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_CommoditiesType Commodities
        {
            get
            {
                return this.commoditiesField;
            }
            set
            {
                this.commoditiesField = value;
                this.RaisePropertyChanged("Commodities");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class Billing : INotifyPropertyChanged
    {

        private string shipperAccountNumberField;

        private ShipmentPaymentType shippingPaymentTypeField;

        private string billingAccountNumberField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ShipperAccountNumber
        {
            get
            {
                return this.shipperAccountNumberField;
            }
            set
            {
                this.shipperAccountNumberField = value;
                this.RaisePropertyChanged("ShipperAccountNumber");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ShipmentPaymentType ShippingPaymentType
        {
            get
            {
                return this.shippingPaymentTypeField;
            }
            set
            {
                this.shippingPaymentTypeField = value;
                this.RaisePropertyChanged("ShippingPaymentType");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BillingAccountNumber
        {
            get
            {
                return this.billingAccountNumberField;
            }
            set
            {
                this.billingAccountNumberField = value;
                this.RaisePropertyChanged("BillingAccountNumber");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_ShipmentInfoType : INotifyPropertyChanged
    {

        private string serviceTypeField;

        private Billing billingField;

        private UnitOfMeasurement unitOfMeasurementField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string ServiceType
        {
            get
            {
                return this.serviceTypeField;
            }
            set
            {
                this.serviceTypeField = value;
                this.RaisePropertyChanged("ServiceType");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Billing Billing
        {
            get
            {
                return this.billingField;
            }
            set
            {
                this.billingField = value;
                this.RaisePropertyChanged("Billing");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UnitOfMeasurement UnitOfMeasurement
        {
            get
            {
                return this.unitOfMeasurementField;
            }
            set
            {
                this.unitOfMeasurementField = value;
                this.RaisePropertyChanged("UnitOfMeasurement");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_PickUpShipmentType : INotifyPropertyChanged
    {

        private docTypeRef_ShipmentInfoType shipmentInfoField;

        private string pickupTimestampField;

        private string pickupLocationCloseTimeField;

        private string specialPickupInstructionField;

        private string pickupLocationField;

        private docTypeRef_InternationDetailType internationalDetailField;

        private docTypeRef_ShipType shipField;

        private docTypeRef_PackagesType packagesField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ShipmentInfoType ShipmentInfo
        {
            get
            {
                return this.shipmentInfoField;
            }
            set
            {
                this.shipmentInfoField = value;
                this.RaisePropertyChanged("ShipmentInfo");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string PickupTimestamp
        {
            get
            {
                return this.pickupTimestampField;
            }
            set
            {
                this.pickupTimestampField = value;
                this.RaisePropertyChanged("PickupTimestamp");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string PickupLocationCloseTime
        {
            get
            {
                return this.pickupLocationCloseTimeField;
            }
            set
            {
                this.pickupLocationCloseTimeField = value;
                this.RaisePropertyChanged("PickupLocationCloseTime");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SpecialPickupInstruction
        {
            get
            {
                return this.specialPickupInstructionField;
            }
            set
            {
                this.specialPickupInstructionField = value;
                this.RaisePropertyChanged("SpecialPickupInstruction");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PickupLocation
        {
            get
            {
                return this.pickupLocationField;
            }
            set
            {
                this.pickupLocationField = value;
                this.RaisePropertyChanged("PickupLocation");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_InternationDetailType InternationalDetail
        {
            get
            {
                return this.internationalDetailField;
            }
            set
            {
                this.internationalDetailField = value;
                this.RaisePropertyChanged("InternationalDetail");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ShipType Ship
        {
            get
            {
                return this.shipField;
            }
            set
            {
                this.shipField = value;
                this.RaisePropertyChanged("Ship");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_PackagesType Packages
        {
            get
            {
                return this.packagesField;
            }
            set
            {
                this.packagesField = value;
                this.RaisePropertyChanged("Packages");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_DimensionsType : INotifyPropertyChanged
    {

        private decimal lengthField;

        private decimal widthField;

        private decimal heightField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Length
        {
            get
            {
                return this.lengthField;
            }
            set
            {
                this.lengthField = value;
                this.RaisePropertyChanged("Length");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Width
        {
            get
            {
                return this.widthField;
            }
            set
            {
                this.widthField = value;
                this.RaisePropertyChanged("Width");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Height
        {
            get
            {
                return this.heightField;
            }
            set
            {
                this.heightField = value;
                this.RaisePropertyChanged("Height");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_ClientDetailType2 : INotifyPropertyChanged
    {

        private string ssoField;

        private string plantField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sso
        {
            get
            {
                return this.ssoField;
            }
            set
            {
                this.ssoField = value;
                this.RaisePropertyChanged("sso");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string plant
        {
            get
            {
                return this.plantField;
            }
            set
            {
                this.plantField = value;
                this.RaisePropertyChanged("plant");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public class docTypeRef_NotificationType2 : INotifyPropertyChanged
    {

        private string messageField;

        private string codeField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
                this.RaisePropertyChanged("Message");
            }
        }

        [XmlAttribute]
        public string code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
                this.RaisePropertyChanged("code");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public enum ShipmentPaymentType
    {
        S,
        R,
        T,
    }

    [GeneratedCode("System.Xml", "4.8.9032.0")]
    [Serializable]
    [XmlType(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest")]
    public enum UnitOfMeasurement
    {
        SI,
        SU,
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest", ConfigurationName = "DHLToolBoxPickup.PickUpRequest_PortType")]
    public interface PickUpRequest_PortType
    {

        [OperationContract(Action = "euExpressRateBook_providerServices_PickUpRequest_Binder_PickUpRequest", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PickUpRequestResponse PickUpRequest(PickUpRequestRequest request);

        [OperationContract(Action = "euExpressRateBook_providerServices_PickUpRequest_Binder_PickUpRequest", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<PickUpRequestResponse> PickUpRequestAsync(PickUpRequestRequest request);
    }

    [MessageContract(WrapperName = "PickUpRequest", WrapperNamespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PickUpRequestRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest", Order = 0)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MessageId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest", Order = 1)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_ClientDetailType2 ClientDetail;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpRequest", Order = 2)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_PickUpShipmentType PickUpShipment;
    }

    [MessageContract(WrapperName = "PickUpResponse", WrapperNamespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpResponse", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PickUpRequestResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpResponse", Order = 0)]
        [XmlElement("Notification", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docTypeRef_NotificationType2[] Notification;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://scxgxtt.phx-dc.dhl.com/euExpressRateBook/PickUpResponse", Order = 1)]
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "token")]
        public string DispatchConfirmationNumber;

        public PickUpRequestResponse()
        {
        }

        public PickUpRequestResponse(docTypeRef_NotificationType2[] Notification, string DispatchConfirmationNumber)
        {
            this.Notification = Notification;
            this.DispatchConfirmationNumber = DispatchConfirmationNumber;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PickUpRequest_PortTypeClient : ClientBase<PickUpRequest_PortType>, PickUpRequest_PortType
    {


        public PickUpRequest_PortTypeClient()
        {
        }

        public PickUpRequest_PortTypeClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public PickUpRequest_PortTypeClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PickUpRequest_PortTypeClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PickUpRequest_PortTypeClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        PickUpRequestResponse PickUpRequest_PortType.PickUpRequest(PickUpRequestRequest request)
        {
            return base.Channel.PickUpRequest(request);
        }

        public docTypeRef_NotificationType2[] PickUpRequest(string MessageId, docTypeRef_ClientDetailType2 ClientDetail, docTypeRef_PickUpShipmentType PickUpShipment, out string DispatchConfirmationNumber)
        {
            PickUpRequestRequest inValue = new PickUpRequestRequest();
            inValue.MessageId = MessageId;
            inValue.ClientDetail = ClientDetail;
            inValue.PickUpShipment = PickUpShipment;
            PickUpRequestResponse retVal = ((PickUpRequest_PortType)(this)).PickUpRequest(inValue);
            DispatchConfirmationNumber = retVal.DispatchConfirmationNumber;
            return retVal.Notification;
        }

        public Task<PickUpRequestResponse> PickUpRequestAsync(PickUpRequestRequest request)
        {
            return base.Channel.PickUpRequestAsync(request);
        }
    }
}
