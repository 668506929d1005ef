// Stand-in for the Android Support Library v4: the permission calls of ActivityCompat, answered by the
// phone's `grant` and `deny`, which it keeps in its storage folder.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Runtime;

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object { }
}

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        // True once the user has denied the permission.
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => Host.Permission(permission) == "Denied";

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Console.WriteLine("asks: " + string.Join(" ", permissions));
            Host.Asking = granted =>
            {
                Permission answer = granted ? Permission.Granted : Permission.Denied;
                File.AppendAllLines(Host.Permissions, permissions.Select(p => p + " " + answer));
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => answer).ToArray());
            };
        }
    }
}
