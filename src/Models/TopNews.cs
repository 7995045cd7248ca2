/*
 * Mirrors an OData verbose JSON envelope. TopNews holds d, whose results list carries news or
 * banner items and whose __next holds the link to the next page when there is one. SPImage and
 * PDFfromSharepoint wrap file content that arrives as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace JalveTo.Models
{
    public class SPImage
    {
        public string stream { get; set; }
    }

    public class results
    {
        public int Id { get; set; }
        public string NewsDetails { get; set; }
        public string NewsTitle { get; set; }
        /// <summary>
        /// Declared alongside Id. Newtonsoft tries an exact-case match before falling back to
        /// ignoring case, so JSON "Id" and "ID" fill separate properties.
        /// </summary>
        public int ID { get; set; }
        public DateTime Created { get; set; }
        public Stream steam { get; set; }
        public DateTime Modified { get; set; }
        public string EncodedAbsUrl { get; set; }
        public string Base_Image { get; set; }

        public string BannerDetails { get; set; }
        public string BannerTitle { get; set; }

    }




    public class D
    {
        public List<results> results { get; set; }
        public string __next { get; set; }
    }

    public class TopNews
    {
        public D d { get; set; }
    }

    public class PDFfromSharepoint
    {
        public bool Issuccess { get; set; }
        public string base64string { get; set; }
    }




}
