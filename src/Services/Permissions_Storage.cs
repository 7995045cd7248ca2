/*
 * Ensures storage access through the Permissions plugin. It checks the current status, requests
 * access only if it is not already granted, and returns the resulting status.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
namespace JalveTo.Services
{
    public class Permissions_Storage
    {
        public async Task<PermissionStatus> CheckPermission()
        {
            var storagePermission = Permission.Storage;

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(storagePermission);


            if (status != PermissionStatus.Granted)
            {
                var permissionStatusResult = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });

                // If the request result has no storage entry, the status from the earlier check is
                // returned unchanged.
                if (permissionStatusResult.ContainsKey(storagePermission))
                {
                    status = permissionStatusResult[storagePermission];
                }
            }

            return status;
        }
    }
}
