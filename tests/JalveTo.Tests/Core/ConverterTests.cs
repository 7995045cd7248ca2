/*
 * Checks the JSON and binding converters in isolation. DateObjConverter and
 * Helper.NullDateHandlerConverter are attached by [JsonConverter] to one property of small nested
 * classes, and Newtonsoft deserialises a one-property object to exercise them. ImageConverter and
 * NegateBooleanConverter are called directly with the arguments a binding would pass. The
 * constructor initialises HostPlatform before each test, since xUnit builds a new instance of the
 * class for every test.
 */
using System;
using JalveTo.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Core
{
    public class ConverterTests
    {
        public ConverterTests() => JalveTo.Host.HostPlatform.Init();

        class Dated
        {
            /// <summary>
            /// The attribute routes only this property through the converter, so deserialising
            /// Dated exercises it on exactly the JSON value a row splices in.
            /// </summary>
            [JsonConverter(typeof(DateObjConverter))]
            public DateTime When { get; set; }
        }

        /// <summary>
        /// Each row pairs a raw JSON token with the expected date, written as yyyy-MM-dd HH:mm:ss.
        /// Both dashed and slashed day-first forms read 05 as the day, so they give 5 March. The US
        /// form with PM gives 14:07:09. Empty, null and unparseable input all end as
        /// DateTime.MinValue rather than throwing.
        /// </summary>
        [Theory]
        [InlineData("\"2021-03-05T10:20:30\"", "2021-03-05 10:20:30")]
        [InlineData("\"2021-03-05\"", "2021-03-05 00:00:00")]
        [InlineData("\"05-03-2021\"", "2021-03-05 00:00:00")]
        [InlineData("\"05/03/2021\"", "2021-03-05 00:00:00")]
        [InlineData("\"3/25/2021 2:07:09 PM\"", "2021-03-25 14:07:09")]
        [InlineData("\"\"", "0001-01-01 00:00:00")]
        [InlineData("null", "0001-01-01 00:00:00")]
        [InlineData("\"not a date\"", "0001-01-01 00:00:00")]
        public void DateObjConverterReadsTheServersDateForms(string json, string expected)
        {
            // The token is spliced in without added quotes, so string rows carry their own quotes
            // and the null row yields a JSON null.
            var read = JsonConvert.DeserializeObject<Dated>("{\"When\":" + json + "}");

            Assert.Equal(expected, read.When.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        class Stamped
        {
            [JsonConverter(typeof(Helper.NullDateHandlerConverter))]
            public DateTime LOAD_TS { get; set; }
        }

        [Fact]
        public void NullDateHandlerConverterReadsAnIsoTimestamp()
        {
            var read = JsonConvert.DeserializeObject<Stamped>("{\"LOAD_TS\":\"2021-03-05T10:20:30\"}");

            Assert.Equal(new DateTime(2021, 3, 5, 10, 20, 30), read.LOAD_TS);
        }

        [Fact]
        public void ImageConverterReadsPhotosSentAsBase64()
        {
            var converter = new ImageConverter();

            // A valid base64 photo gives a StreamImageSource, while text that is not base64 and
            // null both give null rather than an exception.
            Assert.IsType<StreamImageSource>(converter.Convert(CommonSettings.anonymousImage, typeof(ImageSource), null, null));
            Assert.Null(converter.Convert("not base64!", typeof(ImageSource), null, null));
            Assert.Null(converter.Convert(null, typeof(ImageSource), null, null));
        }

        [Fact]
        public void NegateBooleanConverterInvertsAndTreatsOtherValuesAsFalse()
        {
            var converter = new NegateBooleanConverter();

            Assert.Equal(false, converter.Convert(true, typeof(bool), null, null));
            Assert.Equal(true, converter.Convert(false, typeof(bool), null, null));
            // A value that is not a bool, such as null, counts as false and is negated to true.
            // ConvertBack negates in the same way.
            Assert.Equal(true, converter.Convert(null, typeof(bool), null, null));
            Assert.Equal(true, converter.ConvertBack(false, typeof(bool), null, null));
        }
    }
}
