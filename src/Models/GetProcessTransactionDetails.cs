/*
 * Models one transaction in an approval response as Newtonsoft.Json reads it, then derives values
 * for display. The "hrReportTrans" key may arrive as an array or as a single object, so it lands
 * in an object-typed proxy that turns both shapes into the typed list. The other raw fields bind
 * directly. The computed properties read them on each access and keep no state of their own, and
 * all but the two visibility flags are marked JsonIgnore so they are left out when the object is
 * serialized again.
 */
using System;
using System.Collections.Generic;
namespace JalveTo.Models
{
    public class GetProcessTransactionDetails
    {
        /// <summary>
        /// Ignored by the serializer so that only the proxy below claims the "hrReportTrans" key;
        /// two members mapped to one name would clash.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<hrReportTrans> hrReportTrans { get; set; }

        /// <summary>
        /// Typed as object so Newtonsoft.Json hands the setter the raw JToken instead of failing
        /// when the payload is a single object rather than an array. Reading it returns the typed
        /// list, so serializing writes the list back under the same key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hrReportTrans")]
        public object _hrReportTrans
        {
            get
            {
                return hrReportTrans;
            }
            set
            {
                // Anything that is not a JToken, and any token that is neither an array nor an
                // object, such as a JSON null or a string, leaves the list as it was.
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;
                    if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        hrReportTrans = token.ToObject<List<hrReportTrans>>();
                    }
                    else if (token.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        // A lone object becomes a one-element list, so callers handle both payload
                        // shapes the same way.
                        hrReportTrans = new List<hrReportTrans> { token.ToObject<hrReportTrans>() }; ;
                    }
                }
            }
        }
        public int count { get; set; }
        /// <summary>
        /// False only when count is exactly 1; 0, 2 or any other value yields true.
        /// </summary>
        public bool RowVisibility { get { if (count == 1) return false; else return true; } }
        /// <summary>
        /// Exact inverse of RowVisibility, so for any count exactly one of the two flags is true.
        /// </summary>
        public bool AltRowVisibility { get { return !RowVisibility; } }
        public HManagerStatus HManagerStatus { get; set; }
        public string orginatorid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// First character of name, or an empty string when name is null or empty; for "abc" it
        /// returns "a". The setter discards whatever is assigned.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string C_FLName { get { return string.IsNullOrEmpty(name) ? string.Empty : name[0].ToString(); } 
            set { } }
        /// <summary>
        /// Raw date text as received; SUBMISSION_DATE_label formats it for display.
        /// </summary>
        public string actionDate { get; set; }
        public int transactionNumber { get; set; }
        public string comments { get; set; }

        public string photo { get; set; }
        public string orginatorEmail { get; set; }
        /// <summary>
        /// Raw photo value; read it through Originator_photo to get a fallback when it is missing.
        /// </summary>
        public string orginatorPhoto { get; set; }
        /// <summary>
        /// Returns orginatorPhoto unchanged unless it is null or an empty string, in which case the
        /// fixed built-in string below is returned instead.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
           public string Originator_photo { get {
            if (orginatorPhoto == null || orginatorPhoto == "")
            {
                return " / 9j / 4AAQSkZJRgABAQAAAQABAAD / 2wCEAAUDBAgICAgICAsICAgIBwgICAgICAgICAgHCAgIBwcICAgIChAMBwgOCQcHDBUMDhERExMTBw0XGBYSGBASExIBBQUFBwcIBwcGCB4IBwgSEh4SEhIeEhISEhISEhISEhISEh4eEhISEhISEhISEhISEhISEhISEhISEhISEhISEv / AABEIAMgAyAMBIgACEQEDEQH / xAAcAAEAAgMBAQEAAAAAAAAAAAAAAwQBAgUGBwj / xABJEAABAwIBBwcIBwUGBwAAAAACAAEDBBEFBhIhMVSU0hMWIiRBdLMHI1FhcXJzshUyNUJSgbEUdZGSoQhigsHD8DNDU4OTosL / xAAVAQEBAAAAAAAAAAAAAAAAAAAAAf / EABYRAQEBAAAAAAAAAAAAAAAAAAARAf / aAAwDAQACEQMRAD8A + TZS43WhW1gBUVQgNXUCIjUSiIiMpsIiLFZmZmZrKg2PV + 1Ve8zcSzlO3Xq3vlR4xqgwoOhzgr9qrN5m41s2PV + 1Vm8zcaoMK2YUF8cdr9qq95m4ls2PV + 1Ve8zcSoMK3YUF36dr9pq95m4llsdr9pq95m4lTYVswILf01XbTVbxNxLP03XbTV7xNxKowLOYgtfTNbtFVvEvEn0zW7RVbxLxKvmJmILP0zW7RVbxNxLH0xW7RVbxLxKDMTMQT / TNbtFVvEvEn0zW7TVbxLxKvmLDggsPjNbtNVvEvEsPjNbtFVvEvEq7gsOCCf6ardpqt4l4lh8artpqt4l4lXcFq4oLD41W7TVbxLxLV8ardpqt4m4lXcVq4oLD43XbTVbxNxLD45W7TV7xNxKq4rVxQdnJ7GawqykEqipISqoBISnlcSF5QYhJnKzs7O7WRVMmh67R98p / GBEG + Ug9drO + VHimqTCullEPXavvdR4pqmIoNGFbsK3YFIIIImBbsClEFuwIImBbMCmYFswIIWBQV1VHCN5HZr6hbSRexv8APUtccxAaYPxSFfMHs9ZF / db + v9W8XUTFITmbuRPrd / 8AehvUg69blBIV2iZgbsJ7ET / 5N7NPtXKnqpD + uRl6nJ3b8m1MokQFYp66aP6hm1uy9x / lfQq6IO9Q5QvoaYbt + MND / mL6H / K3sXfppQlHOjJiF + 1vT6Hbsf1OvBKxQVkkB54Pb0s / 1Sb0E3ag9y4LVwWcMqgqI2kDR2EPaJNrZ / Trb + KsOCCo4LVwVtwWjggqOC1cFaIFo4IKritHFWiBRuCCbJweu0ne6fxQRTZPD1yk73B4oLCCXKEOuVfe5 / FNVBBdHHx65Vv6aqfxTVUQQaCCkYFIIKQQQRCCkYFKIKQQQQiC2cWZnd7MzNd3fUzNrd1O0a5mVk3JUkr6nNmjH1572Jv5M / 8Agg8Ni1Y88xyPezvYGf7oN9VvV6fa7qqiICIiAiIgIiIOrkvXcjOLP9SV2A / Qzu / QL1Wd9fod17xwXy5fUcIm5anhk1ucYuXvs1j / APZnQauC0IFdeNaPGgpECjIFdIFGQIKZAoyBXCBRkCDbAB65S96g8UEU2BD1ul7zD4gogkxsetVPeZvEJVxBdDGx63U95m8QlXAEGggpRBSAClEEEQgpRBSiClEEEAxrzHlHO0MIfilcv5Adv9Rl7EY14zypjb9k / wC//ooPEIiICIiAiIgIiIC+kZCkxUMbfgOQX9ue5/obL5uvo/kyG9HJ3o/DiQdx41GUavFGoyjQUiBRECvECjIEFEgURgrxAoSBBjBQ61Td5h8QVhWMHHrNP3iLxBRBLjIdaqe8zeIShAFdxYes1HeJfEJRgCDQAUoApABTBGgjCNSjGpQjUoxoIHZhZ3fQzM7v7Ga7r5XlhlANfyWaBRtCUtrkxZ4nyea72bol0H0adetfUMog6lV21/slRb28kepfD0BERAREQEREBERAXs/J/lBHBydGQk7z1Dvyl2sJyMEcY5v3mdxa73a2dqdeMW0OdnDmXz85s3Nu5Z1+ja3beyD7sUajKNXyjUZRoKBRqEgXQKNQmCCgYKEwXQMFAYII8KDrFP8AHi+cUU+Gh1iD48XziiCTEhvUT/Hl+cloAKzXB56b40nzugAg1AFOALcAUwAg0CNTBGpAjUwRoIDgYhcSa4kLi7djs7Wdv4Ovz/i1EdNPLAf1opCB3s7MWa9mJmfsdrO3qdfo0Y18g8sWFHDXNUWd46qMXYuxpYhGIg/lGMv8T+h0HiEREBERAREQEREBej8m+HPU4jA33YX/AGg3Z7WaKzh7fOvE35rzi+p+Q2gLMq6ghbNMooozfX0GM5mb+704fzH1IPdlGoyjXQKNRHGg5xxqE410TjUBxoOeYKAwXRMFAYIK+Hh5+H40fzsinog89F8UPmZZQbVg+dl+KfzOsxgpqkfOyfEP5nW0YIEYKcAW0YKxGCDQI1OALeMFOEaCMI1pXYbDUA8c8cc0bvfNkFiZns7MTX+qWl9LadKuhGphjQflnG6XkKmpg/6NRNF/45CD/wCVUXq/K1Q8hi9WzDmjIQTDosxcrGJSE3p87yje1nXlEBERAREQEREHoPJ1hcVZiVNTzjnwnyryDchuwQyG3SB2dukI6nX6Do6COCMIYRGOKNrAAtYWbX+bu7u7v2u7uvk39n2ic66pmszjFSZl7apJpAcLeh82GVvzX2so0HPKNQnGuiUahONBzjBQGC6JxqCQEHOkBQSAuhICryAgq0oedj+IHzMsKxTh5yP4g/MyIMzj5w/fL5nUkYKSYPOH75fM6kjBBmMFZjBIwViMECMFOALaMFYjBBoEamGNSACmCNB8g/tBZOmYQYjEOc0IvBUWu7jG5Z0B2tbMYzlZ3v8A8wfXb4wv1rlmLNhmIu+psPq3f2NTyXX5KQEREBERARFfycEHrKRpGZwergY2JmcXB5QYmJn0O1roPuXkIwAqbDiqJQcJK2RpGvdiemAc2nuL6mdymNn7Wlb1L35Rq+UajKNBzjjUJguicagMEHOMFBIC6MgKvICDnSAq0gLoyAq0oIKUQ9MPfH9WRTgPTH3m/VllBiQemXvl+rqeIVgh6Re8/wCqsRCg2iBWowWsQqzECDMYKzGCRgrMYIMACmAFysfyjoMOFirZ4oLszsBO5SkLvm5wQgzyGN+1mdfNspPLlELOGHU5SFptNVvmAzs+toYyzpBdr6yB/Ug9j5Z8UGkwWrd3FpKgGpYhe/Ted82Vmt2tDyxf4F+XF1sp8o63EpeWrJSmJrsAvYY4xe12jjFmEG0DezXfNa91yUBERAREQEF3Z2dtDs92dtbP2IiD9g5HY9BilHDVwEL54C0sYvcoJ81nlhNn0s4u/a2lnZ20OzrqHGvx7k5j9Zh03L0cpwSWsWbZwMfwyRkzjKOm9iZ7Pp1r7Rkj5cKaXNjxOJ6Y9DPUU7FJA+u7lFpkia2a3R5S9+xB9UMFBICzhGLUlaHKUk0NQDWznikE81ya7CYs94yt90rOrBgg50gKtIC6MgKtICDnSAq0oLoyAqsooKDD0m95v1WFO46W9rfqiDGb0i95/wBVZiFcPH8o6Kgu9TKIE93GIbnKTPeztGOlmdxds57N614LGvK6ekaKARa//FqXzicbPqijdmAr2e+cTaNSD7HEK5+L5U4bRXapqYIyF2Yo2LlJmd9V4Ys47euy/O2NZXYlWXaeomICbNeMC5KJx06CiisJa9bs7rhoPueM+Wmjj0UkE1QV3ZzlIaeO33SG2eRte+h2HUvB4/5U8Yq2cRlGkjdmZwpB5J9D3u0xO8ov7pM3qXiEQbTSkZOZuRkT3IidyInfW7u+l3WqIgIiICIiAiIgIiICIiCWkqZITGSIzikF7icZEBi/pEhdnZ17PAvKtjVKwi8w1QCzswVYcq+ntKUXGU39puvDog+34P5b4C0VlLLH0W6dMYys5X03jkzHjG1/vE69hhWXuD1eiOqhArNcJ3enK5amblmFpH913X5gRB+vDZna7aWdtbanbsdvSqsor8vYNjtZRuz0s80PSYnEDJoyJu0436EmptBM69xgXldrI7DWRx1Q2tnh5ia926T5rPGTWv0WEdetB9gIdLe1kXEyayvoMR0QSZsut4JWaOZtb6Bu7SNYb3Byt22RTVx8Hy0e+JYh3+qb8mnNm/ouSurll9pYh+8Kvx5FylUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjvtHD+/wBL48aws5HfaOH9/pfHjWFNXGcsvtLEP3hV+PIuUutln9pYh+8Kvx5FyVUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjftLD+/wBJ48aws5G/aWH9/pPHjWVNXHTysyexA8QrjClrDA66pIDGmmISApjcSEmCxC7Oz3b0rl82cS2Ou3SfgWUSoxzZxLY67dJ+BObOJbHXbpPwLKKjHNrEtjrd0n4E5tYjslbus/AsIgzzaxHZK3dZ+BObWI7JW7rPwLCIM82sR2St3WfgTm1iOyVu6T8CwiLGebWI7JW7rPwJzZxLY67dJ+BZRSkY5tYjslbuk/AnNrEdkrd1n4FhEqM82sR2St3SfgTm1iOyVu6z8Cwiqxnm1iWx1u6T8Cc2sS2Ot3SfgWUUpGObWJbHXbpPwJzaxLY63dJ+BYRKRnm1iWyVu6T8Cc2sS2St3SfgWEVRnm1iOyVu6z8Cc2sR2St3WfgWERY6eSmT9eFfRGdLWAAVtMRkVNMIiAzA5EROFhFmZ3u/oWURDH//2Q==";
            } return orginatorPhoto; } }
        public string orginatorphone { get; set; }
        public string orginatorlocation { get; set; }
        public string projectname { get; set; }
        /// <summary>
        /// Parses actionDate with the current culture and rewrites it as a two-digit day, a
        /// two-digit month and a four-digit year; the quoted slashes stay literal whatever the
        /// culture's date separator is. Text that does not parse falls back to its first 10
        /// characters, and a null actionDate yields null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SUBMISSION_DATE_label { get { var date = actionDate; if (DateTime.TryParse(date, out DateTime f)) { return f.ToString("dd'/'MM'/'yyyy"); } return date?.Substring(0, 10); } }
    }
}
