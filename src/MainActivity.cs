/*
 * Runs the app's launcher screen. On Android 6 and later it first asks for storage write
 * permission, and once that is granted it puts a shared FotoFiles on the application object and
 * shows the photo picker fragment. A side menu can be opened by the menu icon or a left gesture
 * and closed by a right gesture or a tap. Choosing an entry swaps the fragment in Fragment_Layout
 * and sets the title, while Myoption records the screen so the description panel shows matching
 * help. A Flurry interstitial is fetched at create and shown on back press if it is ready.
 * TerminaAd tears it down on close, error, app exit, stop or destroy.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using PhotoR.MyClasses;
using PhotoR.MyClasses.Fragments;
using Flurry.Analytics;
using Flurry.Ads;
using static Android.Support.V4.App.ActivityCompat;

namespace PhotoR
{
    /// <summary>
    /// Listing orientation and screen size here means rotation does not recreate the activity, so
    /// the menu width set in FnInitialization keeps the value computed at creation and the current
    /// fragment is not rebuilt.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/MyTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Passed to RequestPermissions and matched in OnRequestPermissionsResult; other request
        /// codes go to the base class.
        /// </summary>
        const int PERMISSION_REQUEST_CODE = 24583;
        /// <summary>
        /// Internal, so other code in the assembly can start a pick with it; OnActivityResult calls
        /// ClearAll on the shared FotoFiles when a result with this code comes back not canceled.
        /// </summary>
        internal const int IMAGE_PICK_RESULT_CODE = 24583;

        /// <summary>
        /// Set by SingleTap when a tap closed the open menu; MenuIconImageView_Click toggles only
        /// while it is false, so a tap on the icon that the gesture listener reports first only
        /// closes the menu and does not reopen it.
        /// </summary>
        bool isSingleTapFired = false;

        GestureDetector gestureDetector;
        GestureListener gestureListener;
        ListView menuListView;
        MenuListAdapterClass objAdapterMenu;
        ImageView menuIconImageView;
        TextView TxtActionBar;
        /// <summary>
        /// Menu width in pixels, two thirds of the screen width: for 1080 it is 1080 - 1080 / 3 =
        /// 720.
        /// </summary>
        int intDisplayWidth;

        TextView txtDescription;
        ImageView btnDescExpander;
        /// <summary>
        /// Holds "resize", "photos" or "settings" and picks the text shown by
        /// FnDescriptionWindowToggle.
        /// </summary>
        string Myoption;

        FragmentTransaction FTransation;
        //FlurryAdInterstitial
        FlurryAdInterstitial MyAd = null;

        protected override void OnResume()
        {
            base.OnResume();
            // The title starts as Resize; after that, the screen chosen from the menu sets its own.
            if (string.IsNullOrEmpty(TxtActionBar.Text))
                TxtActionBar.Text = GetString(Resource.String.Resize);
        }

        /// <summary>
        /// On API 23 and later without the permission, the fragment is not built here;
        /// OnRequestPermissionsResult builds it once the user grants access, so Ff stays null until
        /// then.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            //PERMISOS
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                //Checking Permission for WRITE_EXTERNAL_STORAGE
                if (Application.Context.CheckSelfPermission(Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    // True when the user denied the permission before without blocking further
                    // prompts; the toast explains the need, then the same request is made.
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.WriteExternalStorage))
                    {
                        // Provide an additional rationale to the user if the permission was not granted and the user would benefit from additional context for the use of the permission.
                        Toast.MakeText(this, GetString(Resource.String.permissionrationale), ToastLength.Long).Show();
                        ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.WriteExternalStorage }, PERMISSION_REQUEST_CODE);
                    }
                    else
                    {
                        // Request permission. It's possible this can be auto answered if device policy sets the permission in a given state to the permission will automatically be denied or granted without doing anything.
                        ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.WriteExternalStorage }, PERMISSION_REQUEST_CODE);
                    }
                }
                else
                {
                    // Permission has already been granted. 
                    IniciaFragment();
                }
            }
            else
            {
                // lower then API23, normal case
                IniciaFragment();
            }




            base.OnCreate(bundle);
            // RequestFeature must come before SetContentView, or Android throws.
            Window.RequestFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Main);

            // Preparando la publicidad
            FlurryAgent.Init(this, "YOUR_FLURRY_API_KEY");
            MyAd = new FlurryAdInterstitial(this, "FullS1");
            // Close, error and app exit all end in TerminaAd, so each activity instance shows this
            // ad at most once.
            MyAd.Error += MyAd_Error;
            MyAd.Close += MyAd_Close;
            MyAd.AppExit += MyAd_AppExit;
            // Loading starts here; OnBackPressed displays the ad only after IsReady turns true.
            MyAd.FetchAd();

            //Do Once Per Launch
            FnInitialization();
            // TapEvent and FnBindMenu use views that FnInitialization has just found, so this
            // order is required.
            TapEvent();
            FnBindMenu();
        }

        void MyAd_Error(object sender, ErrorEventArgs e)
        {
            TerminaAd();
        }

        void MyAd_AppExit(object sender, System.EventArgs e)
        {
            TerminaAd();
        }

        void MyAd_Close(object sender, System.EventArgs e)
        {
            TerminaAd();
        }

        /// <summary>
        /// This runs on ad close, error and app exit, and again from OnStop and OnDestroy; the
        /// first run destroys the ad and drops it, so the later runs do nothing.
        /// </summary>
        private void TerminaAd()
        {
            if (MyAd != null)
            {
                MyAd.Error -= MyAd_Error;
                MyAd.Close -= MyAd_Close;
                MyAd.AppExit -= MyAd_AppExit;
                // The ad is destroyed and the field cleared, so OnBackPressed and any later
                // TerminaAd call see null.
                MyAd.Destroy();
                MyAd = null;
            }
        }

        protected override void OnStop()
        {
            // The ad is dropped on stop and OnCreate does not run again on restart, so after the
            // app returns from the background, back press shows no ad.
            TerminaAd();
            FlurryAgent.OnEndSession(this);
            base.OnStop();
        }

        // Armar el Fragment de inicio, si todo va bien
        private void IniciaFragment()
        {
            ((MyGlobals)Application.Context).Ff = new FotoFiles(this);
            // Ff is created only in this method, which runs only once permission is granted;
            // FnMenuSelected treats a null Ff as missing storage access.
            FTransation = FragmentManager.BeginTransaction();
            FTransation.Replace(Resource.Id.Fragment_Layout, new Photopickerfragment());
            // Reset to match the picker fragment just placed.
            Myoption = "resize";
            FTransation.Commit();
        }

        private void TapEvent()
        {
            // Both handlers are removed again in OnDestroy.
            menuIconImageView.Click += MenuIconImageView_Click;
            btnDescExpander.Click += BtnDescExpander_Click;
        }

        private void MenuIconImageView_Click(object sender, EventArgs e)
        {
            if (isSingleTapFired == false)
            {
                FnToggleMenu();
                isSingleTapFired = false;
            }
        }

        void BtnDescExpander_Click(object sender, EventArgs e)
        {
            FnDescriptionWindowToggle();
        }

        void FnInitialization()
        {
            //GestureListener
            gestureListener = new GestureListener();
            gestureListener.LeftEvent += GestureLeft; // Hook up Handler for event
            gestureListener.RightEvent += GestureRight;// Hook up Handler for event
            gestureListener.SingleTapEvent += SingleTap;
            // The detector receives every touch from DispatchTouchEvent and raises the three
            // events hooked above.
            gestureDetector = new GestureDetector(this, gestureListener);

            //Find the Views
            menuListView = FindViewById<ListView>(Resource.Id.drawerListView);
            menuIconImageView = FindViewById<ImageView>(Resource.Id.menuIconImageView);
            TxtActionBar = FindViewById<TextView>(Resource.Id.textViewActionBar);
            txtDescription = FindViewById<TextView>(Resource.Id.txtDescription);
            btnDescExpander = FindViewById<ImageView>(Resource.Id.btnExpander);
            //Resizing MenuItem
            Display display = WindowManager.DefaultDisplay;
            Point tSize = new Point();
            display.GetSize(tSize);
            intDisplayWidth = tSize.X;
            // Takes a third off the screen width; integer division rounds the third down.
            intDisplayWidth = intDisplayWidth - (intDisplayWidth / 3);
            // The cast requires the list's parent to be a RelativeLayout, otherwise it throws
            // InvalidCastException.
            using (RelativeLayout.LayoutParams para = (RelativeLayout.LayoutParams)menuListView.LayoutParameters)
            {
                para.Width = intDisplayWidth;
                para.Height = RelativeLayout.LayoutParams.MatchParent;
                // Assigning the parameters back makes the list lay out with the new width.
                menuListView.LayoutParameters = para;
            }
        }


        void FnBindMenu()
        {
            // The three arrays are read by position, so entry i of each describes one menu row;
            // they must keep the same length and order.
            string[] Menu = new string[] { GetString(Resource.String.Resize), GetString(Resource.String.menu_photos), GetString(Resource.String.Settings), GetString(Resource.String.Share), GetString(Resource.String.rate) };
            int[] Icon = new int[] { Resource.Drawable.ic_resize, Resource.Drawable.ic_gallery, Resource.Drawable.ic_settings, Resource.Drawable.ic_share, Resource.Drawable.ic_rate };
            Options[] Option = new Options[] { Options.resize, Options.photos, Options.settings, Options.share, Options.rate };
            // Unhooks an earlier adapter so a repeated bind does not leave the old one also
            // calling FnMenuSelected.
            if (objAdapterMenu != null)
            {
                objAdapterMenu.actionMenuSelected -= FnMenuSelected;
                objAdapterMenu = null;
            }
            objAdapterMenu = new MenuListAdapterClass(this, Menu, Icon, Option);
            objAdapterMenu.actionMenuSelected += FnMenuSelected;
            menuListView.Adapter = objAdapterMenu;
        }

        /// <summary>
        /// Called by the adapter with the chosen entry; values other than the five handled below
        /// change nothing but Myoption and the description panel.
        /// </summary>
        void FnMenuSelected(string option)
        {

            // Without storage access there is no batch, so only Settings and Rate open.
            if (((MyGlobals)Application.Context).Ff == null && (option == "resize" || option == "photos" || option == "share"))
            {
                Toast.MakeText(this, GetString(Resource.String.permissionrationale), ToastLength.Long).Show();
                return;
            }

            // The option is stored so the help panel shows the text for the current screen; share
            // and rate open no screen, so they leave it.
            if (option != "share" && option != "rate")
                Myoption = option;

            // Resize, photos and settings each replace the fragment and title; share hands off to
            // FotoFiles; rate opens the store.
            switch (option)
            {
                case "resize":
                    TxtActionBar.Text = GetString(Resource.String.Resize);
                    FTransation = FragmentManager.BeginTransaction();
                    FTransation.Replace(Resource.Id.Fragment_Layout, new Photopickerfragment());
                    FTransation.Commit();
                    break;

                case "photos":
                    TxtActionBar.Text = GetString(Resource.String.menu_photos);
                    FTransation = FragmentManager.BeginTransaction();
                    FTransation.Replace(Resource.Id.Fragment_Layout, new Photoslistfragment());
                    FTransation.Commit();
                    break;

                case "settings":
                    TxtActionBar.Text = GetString(Resource.String.Settings);
                    FTransation = FragmentManager.BeginTransaction();
                    FTransation.Replace(Resource.Id.Fragment_Layout, new Settingsfragment());
                    FTransation.Commit();
                    break;

                case "share":
                    ((MyGlobals)Application.Context).Ff.FotoShare(this);
                    break;

                case "rate":
                    // Tries the store app's market link first, then the Play web page, then the
                    // Amazon web page; if the last also finds no activity, the exception leaves
                    // this method.
                    Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=" + this.ApplicationContext.PackageName);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    // NoHistory keeps the store screen out of the back stack; NewDocument with
                    // MultipleTask opens it as a separate task.
                    intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewDocument | ActivityFlags.MultipleTask);
                    try
                    {
                        StartActivity(intent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        try
                        {
                            Intent intent2 = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + this.ApplicationContext.PackageName));
                            StartActivity(intent2);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Intent intent3 = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.amazon.com/gp/mas/dl/android?p=" + this.ApplicationContext.PackageName));
                            StartActivity(intent3);
                        }
                    }
                    break;
            }

            //Hide Description Box
            if (txtDescription.IsShown)
            {
                // After any menu choice an open description panel closes, as in the hide branch of
                // FnDescriptionWindowToggle.
                txtDescription.Visibility = ViewStates.Gone;

                // The slide distance is the height from the last measure pass, so the panel moves
                // down by its own height.
                txtDescription.Animation = new TranslateAnimation(0, 0, 0, txtDescription.MeasuredHeight);
                txtDescription.Animation.Duration = 300;
                btnDescExpander.SetImageResource(Resource.Drawable.up_arrow);
            }
        }

        /// <summary>
        /// Opens only if closed; clearing the flag lets the next icon click act normally.
        /// </summary>
        void GestureLeft() //Menu Gets Show
        {
            if (!menuListView.IsShown)
                FnToggleMenu();
            isSingleTapFired = false;
        }

        /// <summary>
        /// Closes only if open, and clears the flag like GestureLeft.
        /// </summary>
        void GestureRight() //Menu Gets Hide
        {
            if (menuListView.IsShown)
                FnToggleMenu();
            isSingleTapFired = false;
        }

        /// <summary>
        /// A tap anywhere while the menu is open closes it and marks the tap so the icon's click
        /// handler skips it.
        /// </summary>
        void SingleTap()
        {
            if (menuListView.IsShown)
            {
                FnToggleMenu();
                isSingleTapFired = true;
            }
            else
            {
                isSingleTapFired = false;
            }
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // The detector's result is ignored and normal dispatch always follows, so gestures
            // never take touches away from the list, icon or fragment.
            gestureDetector.OnTouchEvent(ev);
            return base.DispatchTouchEvent(ev);
        }

        //Toggle the menu
        void FnToggleMenu()
        {
            // Hiding slides the list left by its own width; showing slides it in from minus that
            // width to zero.
            if (menuListView.IsShown)
            {
                menuListView.Animation = new TranslateAnimation(0, -menuListView.MeasuredWidth, 0, 0);
                menuListView.Animation.Duration = 300;
                menuListView.Visibility = ViewStates.Gone;
            }
            else
            {
                menuListView.Visibility = ViewStates.Visible;
                // Focus moves to the list so it can take key input while open.
                menuListView.RequestFocus();
                menuListView.Animation = new TranslateAnimation(-menuListView.MeasuredWidth, 0, 0, 0);
                menuListView.Animation.Duration = 300;
            }
        }

        //Toggle the Description Window
        void FnDescriptionWindowToggle()
        {
            // Share and rate are never stored in Myoption, so the text always matches one of these
            // three cases.
            switch (Myoption)
            {
                case "resize":
                    txtDescription.Text = GetString(Resource.String.lblResizeDescription);
                    break;

                case "photos":
                    txtDescription.Text = GetString(Resource.String.lblPhotosDescription);
                    break;

                case "settings":
                    txtDescription.Text = GetString(Resource.String.lblSettingsDescription);
                    break;
            }

            // Shown means sliding down and switching to the up arrow; hidden means sliding up and
            // the down arrow.
            if (txtDescription.IsShown)
            {
                txtDescription.Visibility = ViewStates.Gone;

                txtDescription.Animation = new TranslateAnimation(0, 0, 0, txtDescription.MeasuredHeight);
                txtDescription.Animation.Duration = 300;
                btnDescExpander.SetImageResource(Resource.Drawable.up_arrow);
            }
            else
            {
                txtDescription.Visibility = ViewStates.Visible;
                txtDescription.RequestFocus();
                txtDescription.Animation = new TranslateAnimation(0, 0, txtDescription.MeasuredHeight, 0);
                txtDescription.Animation.Duration = 300;
                btnDescExpander.SetImageResource(Resource.Drawable.down_arrow);
            }
        }

        protected override void OnDestroy()
        {
            // Unhooks every handler added in TapEvent and FnInitialization.
            menuIconImageView.Click -= MenuIconImageView_Click;
            btnDescExpander.Click -= BtnDescExpander_Click;
            gestureListener.LeftEvent -= GestureLeft;
            gestureListener.RightEvent -= GestureRight;
            gestureListener.SingleTapEvent -= SingleTap;
            // Ff is null when permission was never granted, so ClearAll runs only if
            // IniciaFragment created it.
            if (((MyGlobals)Application.Context).Ff != null)
            {
                ((MyGlobals)Application.Context).Ff.ClearAll();
                ((MyGlobals)Application.Context).Ff = null;
            }

            if (objAdapterMenu != null) objAdapterMenu.Dispose();

            // Any ad not yet torn down by its own events or by OnStop is released here.
            TerminaAd();

            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // The ad is shown only if it is still there and has finished loading; back navigation
            // goes ahead either way.
            if (MyAd != null && MyAd.IsReady) MyAd.DisplayAd();
            base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A canceled pick leaves the shared FotoFiles untouched.
            if (requestCode == IMAGE_PICK_RESULT_CODE && resultCode != Result.Canceled)
            {
                ((MyGlobals)Application.Context).Ff.ClearAll();
            }

        }

        /// <summary>
        /// Only one permission is requested, so at most one grant builds the fragment. An empty
        /// result, as when the request is interrupted, builds nothing and leaves Ff null.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                case PERMISSION_REQUEST_CODE:
                    for (int i = 0; i < permissions.Length; i++)
                    {
                        if (grantResults[i] == Permission.Granted)
                        {
                            Toast.MakeText(this, "Permissions --> Permission Granted: " + permissions[i], ToastLength.Long).Show();
                            // Storage access is now granted, so the shared FotoFiles and the
                            // picker fragment are set up here instead of in OnCreate.
                            IniciaFragment();
                        }
                        else if (grantResults[i] == Permission.Denied)
                        {
                            Toast.MakeText(this, "Permissions --> Permission Denied: " + permissions[i], ToastLength.Long).Show();
                            // After a denial the fragment is not built, so FnMenuSelected will
                            // show this same rationale for resize, photos and share.
                            Toast.MakeText(this, GetString(Resource.String.permissionrationale), ToastLength.Long).Show();
                        }
                    }
                    break;
                default:
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    break;
            }
        }

    }
}
