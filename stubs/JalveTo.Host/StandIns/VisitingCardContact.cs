// Stand-in for the phone's add-contact screen that src/VisitingCardContactAndroid.cs opens (left out
// of the build: it needs the Android SDK). The contact that a scanned visiting card gives is shown
// under the page, filled in as that screen would be; the person would save it there.
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.VisitingCardContact))]

namespace JalveTo.Host
{
    public class VisitingCardContact : IVisitingCardContact
    {
        /// <summary>True: the add-contact screen was opened (not that the contact was saved).</summary>
        public Task<bool> AddContact(VisitingCardContacts card)
        {
            var fields = new[] { card.Name, card.Designation }
                .Concat(card.PhoneNumber ?? Enumerable.Empty<string>())
                .Concat(card.Email ?? Enumerable.Empty<string>())
                .Concat(card.AddressLines ?? Enumerable.Empty<string>())
                .Where(field => !string.IsNullOrWhiteSpace(field));
            Screen.Note("NEW CONTACT: " + string.Join(", ", fields));
            return Task.FromResult(true);
        }
    }
}
