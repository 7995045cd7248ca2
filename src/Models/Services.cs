/*
 * Models for service and partner listings read from JSON. Some are flat lists of names, some carry
 * a partner's contact and profile details, and others follow a nested shape in which a d object
 * holds results and each item has a __metadata object. Several classes differ only by name, such
 * as the three metadata types and the two classes that hold only a ServiceName or Name.
 */
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    /// <summary>
    /// sresult and spresult are the JSON keys for the two result lists; SPResult adds partner and
    /// profile text to the bare service name.
    /// </summary>
    public class ServicesList
    {
        public List<SResult> sresult { get; set; }
    }

    public class SResult
    {
        public string ServiceName { get; set; }
    }

    public class ServicesPartnerList //Core Offering Service
    {
        public List<SPResult> spresult { get; set; }
    }

    public class SPResult
    {
        public string ServiceName { get; set; }
        public string PartnerName { get; set; }

        public string ServiceID { get; set; }
        public string CoreOfferingText { get; set; }
        public string CorporateProfileText { get; set; }
        public string Profile { get; set; }
    }

    /// <summary>
    /// Contact, Contact1 and Profile are typed as object so they take any JSON value. ServiceID is
    /// an int here but a string in SPResult, so the same id needs converting when passed between
    /// them.
    /// </summary>
    public class ServicePartnerDetail //Service Partner Details
    {
        public string Service { set; get; }
        public String Title { set; get; }
        public object Contact { set; get; }
        public string Phone { set; get; }
        public string Email { set; get; }
        public object Profile { set; get; }
        public String CoreOfferingImg { set; get; }
        public String CorporateProfileImg { set; get; }
        public object Contact1 { set; get; }
        public string Phone1 { set; get; }
        public string Email1 { set; get; }
        public string PartnerContact2 { set; get; }
        public string PartnerPhone2 { set; get; }
        public string PartnerEmail2 { set; get; }
        public int ServiceID { set; get; }
    }

    public class PServices
    {
        public string Name { get; set; }
    }

    public class ServiceList
    {
        public List<PServices> Services { get; set; }
    }

    public class Partnerlist
    {
        public List<Partners> Partners { get; set; }
    }

    /// <summary>
    /// D1 holds the results array inside the top-level d object of Partner.
    /// </summary>
    public class D1
    {
        public List<Result> results { get; set; }
    }

    public class Partner
    {
        public D1 d { get; set; }
    }

    /// <summary>
    /// Metadata carries id and type; Metadata2 and Metadata3 keep only type and differ from each
    /// other only by name.
    /// </summary>
    public class Metadata
    {
        public string id { get; set; }

        public string type { get; set; }
    }

    public class Service
    {
        public Metadata __metadata { get; set; }

        public string Title { get; set; }
    }

    public class Metadata2
    {
        public string type { get; set; }
    }

    public class CoreOfferingImg
    {
        public Metadata2 __metadata { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }
    }

    public class Metadata3
    {
        public string type { get; set; }
    }

    public class CorporateProfileImg
    {
        public Metadata3 __metadata { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }
    }
    public class ParetnersData
    {
        public D d { get; set; }
    }
}
