/*
 * Turns extracted visiting-card fields into an Android insert-contact intent and opens the system
 * contact editor from the current activity. AddContact first awaits CheckPermissionForContact.
 * That method calls CheckPermission for two permissions in turn, and each call requests a
 * permission only when it is not already granted. If either permission is not granted, an alert is
 * shown and AddContact returns false without building the intent. Otherwise the card fields are
 * copied into intent extras, fax numbers and leftover text are merged into one notes string, and
 * the intent is started.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;

namespace JalveTo
{
    public class VisitingCardContactAndroid : Services.IVisitingCardContact
    {
        /// <summary>
        /// The result only says whether the editor was launched; StartActivity returns without
        /// waiting for the user to save or cancel the contact.
        /// </summary>
        public async Task<bool> AddContact(VisitingCardContacts visitingCardContacts)
        {
            if (await CheckPermissionForContact())
            {
                // The foreground activity supplies the context used later to set the title and
                // start the intent.
                var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
                Intent intent = new Intent(Intent.ActionInsert);
                intent.SetType(ContactsContract.Contacts.ContentType);
                // The name extra is skipped for both null and empty names.
                if (!string.IsNullOrEmpty(visitingCardContacts.Name))
                {
                    intent.PutExtra(ContactsContract.Intents.Insert.Name, visitingCardContacts.Name);
                }
                if (visitingCardContacts.PhoneNumber != null)
                {
                    // The count is the position of the number in the list, so the first three
                    // numbers fill the primary, secondary and tertiary slots; for example
                    // ["111","222","333"] gives Phone=111, SecondaryPhone=222 and
                    // TertiaryPhone=333.
                    int count = 0;

                    foreach (string number in visitingCardContacts.PhoneNumber)
                    {
                        switch (count)
                        {
                            case 0:
                                intent.PutExtra(ContactsContract.Intents.Insert.Phone, number);
                                break;
                            case 1:
                                intent.PutExtra(ContactsContract.Intents.Insert.SecondaryPhone, number);
                                break;
                            case 2:
                                intent.PutExtra(ContactsContract.Intents.Insert.TertiaryPhone, number);
                                break;
                            case 3:
                                break;
                            case 4:
                                break;
                            default:
                                intent.PutExtra(ContactsContract.Intents.Insert.Phone, number);
                                break;
                        }
                        count++;
                    }
                }
                if (visitingCardContacts.AddressLines != null)
                {
                    // A newline follows every line, so ["12 Main St","City"] becomes "12 Main
                    // St\nCity\n"; an empty but non-null list still adds an empty postal extra.
                    string address = string.Empty;
                    foreach (string line in visitingCardContacts.AddressLines)
                    {
                        address += line + "\n";
                    }
                    intent.PutExtra(ContactsContract.Intents.Insert.Postal, address);
                }
                if (visitingCardContacts.Email != null)
                {
                    int count = 0;
                    // Emails follow the same positional mapping, filling the primary, secondary
                    // and tertiary email extras.
                    foreach (string email in visitingCardContacts.Email)
                    {
                        switch (count)
                        {
                            case 0:
                                intent.PutExtra(ContactsContract.Intents.Insert.Email, email);
                                break;
                            case 1:
                                intent.PutExtra(ContactsContract.Intents.Insert.SecondaryEmail, email);
                                break;
                            case 2:
                                intent.PutExtra(ContactsContract.Intents.Insert.TertiaryEmail, email);
                                break;
                            default:
                                intent.PutExtra(ContactsContract.Intents.Insert.Email, email);
                                break;
                        }
                        count++;
                    }
                }
                // Only null is checked here, so an empty designation is still written as the job
                // title.
                if (visitingCardContacts.Designation != null)
                {
                    intent.PutExtra(ContactsContract.Intents.Insert.JobTitle, visitingCardContacts.Designation);
                }
                if (visitingCardContacts.Website != null)
                {
                    int count = 0;
                    foreach (string website in visitingCardContacts.Website)
                    {
                        switch (count)
                        {
                            case 0:
                                intent.PutExtra(ContactsContract.Intents.Insert.Company, website);
                                intent.PutExtra(ContactsContract.CommonDataKinds.Organization.Data1, website);
                                break;
                            case 1:
                                intent.PutExtra(ContactsContract.Intents.Insert.Company, website);
                                break;
                            default:
                                intent.PutExtra(ContactsContract.CommonDataKinds.Organization.Data1, website);
                                break;
                        }
                        count++;
                    }
                }
                // Fax numbers and additional text share the single notes extra, and each section
                // header is written only for a non-empty list; Fax ["123"] with text ["abc"] gives
                // "Fax:\n123\nAdditional Text:\nabc\n".
                string notes_parameter = string.Empty;
                if (visitingCardContacts.Fax != null && visitingCardContacts.Fax.Count > 0)
                {
                    notes_parameter = "Fax:\n";
                    foreach (string temp in visitingCardContacts.Fax)
                    {
                        notes_parameter = notes_parameter + temp + "\n";
                    }
                }
                if (visitingCardContacts.AdditionalTextExtracted != null && visitingCardContacts.AdditionalTextExtracted.Count > 0)
                {
                    notes_parameter += "Additional Text:\n";
                    foreach (string temp in visitingCardContacts.AdditionalTextExtracted)
                    {
                        notes_parameter = notes_parameter + temp + "\n";
                    }
                }
                // No notes extra is added when both lists are null or empty.
                if (!string.IsNullOrEmpty(notes_parameter))
                {
                    intent.PutExtra(ContactsContract.Intents.Insert.Notes, notes_parameter);
                }
                activity.Title = "Visiting Card Details";
                activity.StartActivity(intent);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The permission is checked before any prompt, so a permission that is already granted
        /// returns without one; if the result lacks the permission key, the earlier non-granted
        /// status is returned.
        /// </summary>
        public async Task<PermissionStatus> CheckPermission(Plugin.Permissions.Abstractions.Permission permission)
        {
            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            if (status != PermissionStatus.Granted)
            {
                var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(permission);

                //Best practice to always check that the key exists
                if (results.ContainsKey(permission))
                    status = results[permission];
            }

            return status;
        }

        async Task<bool> CheckPermissionForContact()
        {
            // The two requests run one after another, so the user may see two prompts, and both
            // must be granted.
            var status = await CheckPermission(Plugin.Permissions.Abstractions.Permission.Contacts);
            var status2 = await CheckPermission(Plugin.Permissions.Abstractions.Permission.Storage);
            if (status == PermissionStatus.Granted && status2 == PermissionStatus.Granted)
                return true;
            else
            {
                // The OK handler is empty and only closes the dialog; Show does not block, so
                // false is returned at once.
                var dialog = new Microsoft.Intune.Mam.Client.App.MAMAlertDialogBuilder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).Create();
                dialog.SetTitle("Contacts Permission Denied");
                dialog.SetMessage("This app requires permission to access your contacts. Please go to Settings>Applications>U&OBLELIN>Permissions>Allow access to Contacts");
                dialog.SetButton("OK", (c, ev) =>
                {
                });
                dialog.Show();
                return false;
            }
        }
    }
}
