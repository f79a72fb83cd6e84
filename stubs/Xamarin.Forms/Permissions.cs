// Stands in for Plugin.Permissions (and .Abstractions): permission checks and requests answered from the phone's permission state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// This stub has only Unknown and Location. Plugin.Permissions also lists many other permission
    /// groups, such as Camera, Contacts and Storage.
    /// </summary>
    public enum Permission { Unknown, Location }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation : IPermissions
    {
        static string AndroidName(Permission permission)
        {
            return permission == Permission.Location ? "android.permission.ACCESS_FINE_LOCATION" : null;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            var name = AndroidName(permission);
            if (name == null || !global::Android.Phone.Permissions.TryGetValue(name, out var granted))
            {
                return Task.FromResult(PermissionStatus.Unknown);
            }
            return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var answer = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            var names = permissions.Select(AndroidName).ToArray();
            global::Android.Phone.RequestPermissions(names, granted =>
            {
                var statuses = new Dictionary<Permission, PermissionStatus>();
                for (int i = 0; i < permissions.Length; i++)
                {
                    statuses[permissions[i]] = granted[i] ? PermissionStatus.Granted : PermissionStatus.Denied;
                }
                answer.SetResult(statuses);
            });
            return answer.Task;
        }

        public bool OpenAppSettings()
        {
            global::Android.Phone.Show("activity", "start android.settings.APPLICATION_DETAILS_SETTINGS package:" + global::Android.Phone.PackageName);
            return true;
        }
    }
}
