/*
 * Builds ExpenseDetails from an OCR response by copying the recognized date, amount, category,
 * merchant name, locale and currency into the inherited fields. The billing date is tried as
 * dd.MM.yyyy, then with the current culture's general parser, then as dd/MM/yyyy; when none
 * succeeds Date ends up null rather than today. Any exception during mapping also sets Date to
 * null and keeps whatever fields were assigned before it.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace JalveTo.Models
{
    public class ExpenseDetailsFromOCR : ExpenseDetails
    {
        public ExpenseDetailsFromOCR(OCRResponse response)
        {
            Initialize(response);
        }

        private void Initialize(OCRResponse reponse)
        {
            try
            {
                var fields = reponse.data.fields;
                DateTime d = DateTime.Now;

                bool isParsed = false;
                DateTimeFormatInfo fmt = new DateTimeFormatInfo();


                fmt.DateSeparator = ".";

                // When the dotted form matches, the value is parsed again with the invariant
                // culture and round-tripped through yyyy-MM-dd, so d holds midnight of that
                // calendar day.
                if (DateTime.TryParseExact(fields.billingdate?.value, "dd.MM.yyyy", fmt,
                                         DateTimeStyles.AllowWhiteSpaces, out d))
                {
                    var s = DateTime.ParseExact(fields.billingdate?.value, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    isParsed = DateTime.TryParse(s.ToString("yyyy-MM-dd"), out d);
                }
                else
                {
                    // The general parser follows the device culture, so a slash-separated value
                    // with both parts 12 or less is read in that culture's day/month order before
                    // the explicit dd/MM/yyyy attempt.
                    isParsed = DateTime.TryParse(fields.billingdate?.value, out d);

                    if (!isParsed)
                    {
                        try
                        {
                            // The separator change only affects the TryParseExact call that uses
                            // fmt; the ParseExact that follows uses the invariant culture.
                            fmt.DateSeparator = "/";

                            if (DateTime.TryParseExact(fields.billingdate?.value, "dd/MM/yyyy", fmt,
                                     DateTimeStyles.AllowWhiteSpaces, out d))
                            {
                                var s = DateTime.ParseExact(fields.billingdate?.value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                                isParsed = DateTime.TryParse(s.ToString("yyyy-MM-dd"), out d);
                            }

                        }
                        catch (Exception ex)
                        {

                            Console.WriteLine(ex.Message);
                        }
                        }
                }

                var dateNow = DateTime.Now;
                DateTime.TryParse(DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), out dateNow);
                // dateNow is only chosen when isParsed is false, and the check below then clears
                // Date, so today's date never stays in Date.
                Date = isParsed ? d.ToShortDateString() : dateNow.ToShortDateString();


                // "1/1/0001" is DateTime.MinValue as printed by a month/day short-date culture, so
                // an unset or default date is also cleared.
                if(Date == "1/1/0001" || fields.billingdate?.value == null || isParsed == false)
                {
                    Date = null;
                }

                // Without a recognized total, Amount keeps the value inherited from
                // ExpenseDetails.
                if(fields.totalbillamount!=null)
                {
                    Amount = fields.totalbillamount.value;
                }
                ExpenseType = fields.category?.value;
                ExpenseDescription = fields.merchantname?.value;

                
                Locale = fields.locale?.value;

                // The ISO currency code wins over the plain currency field, and either is
                // upper-cased, so "usd" becomes "USD".
                if(fields.currencyiso?.value!=null)
                {
                    Currency = fields.currencyiso?.value.ToUpper();
                }
                else if(fields.currency?.value!=null)
                {
                    Currency = fields.currency?.value.ToUpper();
                }
            }
            catch(NullReferenceException)
            {
                Date = null;
            }
            catch (Exception)
            {
                Date = null;
            }
        }
    }
}
