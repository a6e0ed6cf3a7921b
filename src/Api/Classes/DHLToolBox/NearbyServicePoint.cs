/*
 * Data holders for a service point: its city, postal code and street, and an identity made of a
 * display name and an id.
 */
namespace RalvoTo.DHLToolBox
{
    public class NearbyServicePoint
    {
        public string City { get; set; }
        public string PostCode { get; set; }
        public string StreetName { get; set; }
        public ServicePointIdentity Identity { get; set; }
    }

    public class ServicePointIdentity
    {
        public string DisplayName { get; set; }
        public string Id { get; set; }
    }
}
