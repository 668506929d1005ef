using System;
using Android.App;
using Android.Runtime;
using PhotoR.MyClasses;

namespace PhotoR
{
    /// <summary>
    /// The app's Application: it holds the FotoFiles of the running batch for every screen.
    /// </summary>
    [Application]
    public class MyGlobals : Application
    {
        public FotoFiles Ff { get; set; }

        public MyGlobals(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
