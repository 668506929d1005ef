// Stand-in for Mono.Android, the Android framework as Xamarin binds it: only the members PhotoR calls,
// run by the phone of stubs/Device. Bitmaps are decoded, scaled and encoded for real through SkiaSharp;
// files, shared preferences and granted permissions live in the phone's storage folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using SkiaSharp;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Device")]

namespace Java.Lang
{
    public class Object : IDisposable
    {
        internal object Value;
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
        public static implicit operator Object(int value) => new Object { Value = value };
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission { public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE"; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef }
    public class GeneratedEnumAttribute : Attribute { }
    public class JavaList<T> : List<T> { }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    // What the phone holds: its storage folder, the open permission request, the activity waiting for a result,
    // and the app's resources, found through its ResourceDesigner attribute.
    internal static class Host
    {
        internal static string Storage;
        internal static Action<bool> Asking;
        internal static Action<Result, Intent> Waiting;
        internal static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static Assembly App => Application.Context.GetType().Assembly;
        static Type Designer => App.GetType(App.GetCustomAttribute<ResourceDesignerAttribute>().FullName);

        internal static string Permissions => Storage + "/permissions";
        internal static string Permission(string name) =>
            File.Exists(Permissions) ? File.ReadLines(Permissions).LastOrDefault(l => l.StartsWith(name + " "))?.Split(' ')[1] : null;
        internal static void Start(Intent intent, Action<Result, Intent> result) { Console.WriteLine("intent: " + intent); Waiting = result; }
        internal static string Name(int id) => Designer.GetNestedTypes().SelectMany(t => t.GetFields()).First(f => (int)f.GetValue(null) == id).Name;
        internal static int Id(string name) => (int)Designer.GetNestedType("Id").GetField(name).GetValue(null);
        internal static XElement Xml(string file)
        {
            using (Stream s = App.GetManifestResourceStream(App.GetManifestResourceNames().First(n => n.EndsWith(file)))) return XElement.Load(s);
        }
        internal static string Text(string value) =>
            value.StartsWith("@string/") ? Xml(".values.strings.xml").Elements("string").First(e => (string)e.Attribute("name") == value.Substring(8)).Value : value;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
    public interface IParcelable { }
    public enum BuildVersionCodes { M = 23, P = 28 }
    /// <summary>
    /// The level is fixed at P (28) here, while Android reports the device's own API level.
    /// </summary>
    public static class Build { public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.P; } }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Path.Combine(Host.Storage, type));
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        string text;
        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public string Scheme => text.Split(':')[0];
        public string Path => System.Uri.UnescapeDataString(text.Substring(text.IndexOf("://") + 3).Split('?')[0]);
        public string LastPathSegment => Path.Split('/').Last(s => s != "");
        public override string ToString() => text;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}

namespace Android.Content
{
    public enum FileCreationMode { Private }
    [Flags] public enum ActivityFlags { NoHistory = 0x40000000, MultipleTask = 0x8000000, NewDocument = 0x80000 }
    public class ActivityNotFoundException : Exception { }

    public class Context : Java.Lang.Object
    {
        public Context ApplicationContext => Application.Context;
        public string PackageName => (string)Host.Xml("AndroidManifest.xml").Attribute("package");
        public ContentResolver ContentResolver => new ContentResolver();
        public string GetString(int resId) => Host.Text("@string/" + Host.Name(resId));
        public Permission CheckSelfPermission(string permission) => Host.Permission(permission) == "Granted" ? Permission.Granted : Permission.Denied;
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new Preferences(System.IO.Path.Combine(Host.Storage, name + ".prefs"));

        // No store app is installed on the phone.
        public void StartActivity(Intent intent)
        {
            if (intent.Data?.Scheme != "market") Console.WriteLine("intent: " + intent);
            else { Console.WriteLine("no app for: " + intent); throw new ActivityNotFoundException(); }
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// The URI's path is opened as a local file, so only URIs that name a file in the phone's
        /// storage work here; Android resolves content URIs through their provider.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
    }

    public interface ISharedPreferences { string GetString(string key, string defValue); ISharedPreferencesEditor Edit(); }
    public interface ISharedPreferencesEditor { ISharedPreferencesEditor PutString(string key, string value); bool Commit(); }

    class Preferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        string file;
        Dictionary<string, string> values;
        internal Preferences(string file)
        {
            this.file = file;
            values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }
        public string GetString(string key, string defValue) => values.TryGetValue(key, out string v) ? v : defValue;
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = value; return this; }
        /// <summary>
        /// Commit always returns true here. A failed write throws instead, while Android returns
        /// false.
        /// </summary>
        public bool Commit() { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); return true; }
    }

    public class ClipData : Java.Lang.Object
    {
        internal List<Item> Items = new List<Item>();
        public int ItemCount => Items.Count;
        public Item GetItemAt(int index) => Items[index];
        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionGetContent = "android.intent.action.GET_CONTENT",
            ActionSendMultiple = "android.intent.action.SEND_MULTIPLE", ActionChooser = "android.intent.action.CHOOSER",
            ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE", ExtraStream = "android.intent.extra.STREAM",
            ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";
        Dictionary<string, object> extras = new Dictionary<string, object>();
        public Intent(string action = null, Android.Net.Uri uri = null) { Action = action; Data = uri; }
        public string Action { get; }
        public Android.Net.Uri Data { get; set; }
        public ClipData ClipData { get; set; }
        public string Type { get; private set; }
        public Intent SetType(string type) { Type = type; return this; }
        /// <summary>
        /// The flags are dropped and the same intent comes back unchanged; Android adds them to the
        /// intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { extras[name] = value; return this; }
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { extras = { [ExtraIntent] = target, [ExtraTitle] = title } };
        public override string ToString() => string.Join(" ", new object[] { Action, Type, Data }.Concat(extras.Select(e =>
            e.Key + "=" + (e.Value is Intent ? "{" + e.Value + "}" : e.Value is IEnumerable<IParcelable> list ? "[" + string.Join(" ", list) + "]" : e.Value))).Where(o => o != null));
    }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }
    }

    public class Activity : Context
    {
        internal View Content;
        internal View Touched;
        internal bool Resumed;
        public Activity() { FragmentManager = new FragmentManager(this); }
        public Application Application => (Application)Application.Context;
        public FragmentManager FragmentManager { get; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public Window Window { get; } = new Window();
        public WindowManager WindowManager { get; } = new WindowManager();
        public bool IsFinishing { get; private set; }
        public void SetContentView(int layoutResID) { Content = LayoutInflater.Inflate(layoutResID, null); }
        public T FindViewById<T>(int id) where T : View => (T)Content.FindViewById(id);
        /// <summary>
        /// Only one result is awaited at a time: a later request replaces the earlier callback in
        /// Host.Waiting.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) { Host.Start(intent, (r, d) => OnActivityResult(requestCode, r, d)); }
        public void Finish() { IsFinishing = true; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() { Finish(); }

        // The touched view is clicked when the finger is lifted, as a View does.
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            View clicked = ev.Action == MotionEventActions.Up ? Touched : null;
            // Only the view last stored in Touched is clicked; the event is not passed down the
            // view tree as Android does.
            clicked?.PerformClick();
            return clicked != null;
        }

        internal void Create() { OnCreate(null); }
        internal void Resume() { OnResume(); Resumed = true; foreach (Fragment f in FragmentManager.Added.Values) f.OnResume(); }
        internal void Stop() { Resumed = false; OnStop(); }
        internal void Destroy() { OnDestroy(); }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public bool RetainInstance { get; set; }
        public string GetString(int resId) => Activity.GetString(resId);
        public void StartActivityForResult(Intent intent, int requestCode) { Host.Start(intent, (r, d) => OnActivityResult(requestCode, r, d)); }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnDestroyView() { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
    }

    // Commit only queues a transaction; ExecutePendingTransactions runs it, as the phone does after each step.
    public class FragmentManager : Java.Lang.Object
    {
        Activity activity;
        internal List<Action> Pending = new List<Action>();
        internal Dictionary<int, Fragment> Added = new Dictionary<int, Fragment>();
        internal FragmentManager(Activity activity) { this.activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public bool ExecutePendingTransactions()
        {
            List<Action> run = Pending.ToList();
            Pending.Clear();
            run.ForEach(a => a());
            return run.Count > 0;
        }

        internal void Replace(int containerViewId, Fragment fragment)
        {
            ViewGroup container = activity.FindViewById<ViewGroup>(containerViewId);
            if (Added.TryGetValue(containerViewId, out Fragment old)) old.OnDestroyView();
            container.Children.Clear();
            Added[containerViewId] = fragment;
            fragment.Activity = activity;
            fragment.OnCreate(null);
            container.AddView(fragment.OnCreateView(activity.LayoutInflater, container, null));
            // Only the old fragment's OnDestroyView runs here. Android also takes the fragment
            // through its other teardown callbacks.
            if (activity.Resumed) fragment.OnResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        FragmentManager manager;
        List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add(() => manager.Replace(containerViewId, fragment)); return this; }
        /// <summary>
        /// Always 0 here. Android returns a negative number when the transaction was not added to
        /// the back stack.
        /// </summary>
        public int Commit() { manager.Pending.AddRange(ops); return 0; }
    }
}

namespace Android.Graphics
{
    public class Point : Java.Lang.Object { public int X, Y; }

    public class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Pixels;
        internal Bitmap(SKBitmap pixels) { Pixels = pixels; }
        public int Width => Pixels.Width;
        public int Height => Pixels.Height;
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest)));
        public bool Compress(CompressFormat format, int quality, Stream stream) => Pixels.Encode(stream, Enum.Parse<SKEncodedImageFormat>(format.ToString()), quality);
        protected override void Dispose(bool disposing) { Pixels.Dispose(); }
        public enum CompressFormat { Jpeg }
    }

    public static class BitmapFactory
    {
        // The stream is read, not closed, as on Android.
        public static Bitmap DecodeStream(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            return Wrap(SKBitmap.Decode(copy.ToArray()));
        }
        public static Bitmap DecodeFile(string pathName) => Wrap(SKBitmap.Decode(pathName));
        static Bitmap Wrap(SKBitmap pixels) => pixels == null ? null : new Bitmap(pixels);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Shown;
        public override string ToString() => Shown;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object { public long Duration { get; set; } }
    /// <summary>
    /// The deltas are ignored, so the animation moves nothing.
    /// </summary>
    public class TranslateAnimation : Animation { public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { } }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1 }
    public enum MotionEventActions { Down = 0, Up = 1 }
    public class Window : Java.Lang.Object { public bool RequestFeature(WindowFeatures featureId) => true; }
    public class WindowManager : Java.Lang.Object { public Display DefaultDisplay => new Display(); }
    /// <summary>
    /// Always 1080x1920 here, whatever the display is.
    /// </summary>
    public class Display : Java.Lang.Object { public void GetSize(Point outSize) { outSize.X = 1080; outSize.Y = 1920; } }

    public class MotionEvent : Java.Lang.Object
    {
        float x, y;
        internal MotionEvent(MotionEventActions action, float x, float y, long eventTime) { Action = action; this.x = x; this.y = y; EventTime = eventTime; }
        public MotionEventActions Action { get; }
        public long EventTime { get; }
        public float GetX() => x;
        public float GetY() => y;
    }

    // A lift within 8 px of the touch is a tap; a longer move is a fling.
    public class GestureDetector : Java.Lang.Object
    {
        IOnGestureListener listener;
        MotionEvent down;
        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }

        public bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down) { down = e; return true; }
            float dx = e.GetX() - down.GetX(), dy = e.GetY() - down.GetY(), seconds = Math.Max(1, e.EventTime - down.EventTime) / 1000f;
            // There is no minimum fling speed here. For example, a 300 px move in 150 ms gives
            // velocityX = 300 / 0.15 = 2000 px/s, and even a slow 9 px drag counts as a fling.
            return dx * dx + dy * dy < 64 ? listener.OnSingleTapUp(e) : listener.OnFling(down, e, dx / seconds, dy / seconds);
        }

        public interface IOnGestureListener
        {
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { }
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
        public Animation Animation { get; set; }
        public int MeasuredWidth => 0;
        /// <summary>
        /// Both sizes are always 0, since nothing is ever measured here.
        /// </summary>
        public int MeasuredHeight => 0;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;
        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return true; }
        public bool RequestFocus() => true;
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewById(int id) => Id == id ? this : (this as ViewGroup)?.Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    public class ViewGroup : View
    {
        internal List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public void AddView(View child) { child.Parent = this; Children.Add(child); }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    // Builds views from the app's layout XML: element name to view class, with id, text, drawable and visibility.
    public class LayoutInflater : Java.Lang.Object
    {
        Context context;
        internal LayoutInflater(Context context) { this.context = context; }
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Build(Host.Xml(".layout." + Host.Name(resource) + ".xml"), root);
            if (!attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement e, ViewGroup parent)
        {
            string A(string name) => (string)e.Attribute(Host.A + name);
            int Size(string s) => s == "match_parent" ? -1 : s == "wrap_content" ? -2 : int.Parse(s.TrimEnd('d', 'p'));
            View v = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName), context);
            int w = Size(A("layout_width")), h = Size(A("layout_height"));
            v.LayoutParameters = parent is RelativeLayout ? new RelativeLayout.LayoutParams(w, h) : new ViewGroup.LayoutParams(w, h);
            if (A("id") != null) v.Id = Host.Id(A("id").Substring(5));
            if (A("text") != null) ((TextView)v).Text = Host.Text(A("text"));
            if (A("src") != null) ((ImageView)v).SetImageDrawable(new Drawable { Shown = A("src").Substring(10) });
            v.Visibility = A("visibility") == "gone" ? ViewStates.Gone : A("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            foreach (XElement child in e.Elements()) ((ViewGroup)v).AddView(Build(child, (ViewGroup)v));
            return v;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        /// <summary>
        /// Context and duration are ignored; the text is printed to the console.
        /// </summary>
        public void Show() { Console.WriteLine("toast: " + text); }
    }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public new class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Drawable Drawable { get; private set; }
        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
        public void SetImageResource(int resId) { Drawable = new Drawable { Shown = Host.Name(resId) }; }
        public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new Drawable { Shown = bm.Width + "x" + bm.Height }; }
        /// <summary>
        /// The scale type is ignored.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        public enum ScaleType { CenterInside }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Object { Value = this[position] };
    }

    // The rows are bound when the adapter is set.
    public class ListView : ViewGroup
    {
        BaseAdapter adapter;
        public ListView(Context context) : base(context) { }
        public BaseAdapter Adapter
        {
            get => adapter;
            // Every row is built at once, with no recycled view (convertView is always null).
            // Android builds only the rows on screen.
            set { adapter = value; Children.Clear(); for (int i = 0; i < value.Count; i++) AddView(value.GetView(i, null, this)); }
        }
    }
}
