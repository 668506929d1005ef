// Stand-in for Picasso (Com.Squareup.Picasso): loads a file URI through BitmapFactory into an ImageView, at once.
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Com.Squareup.Picasso
{
    public enum MemoryPolicy { NoCache, NoStore }

    public class Picasso : Java.Lang.Object
    {
        public static Picasso With(Context context) => new Picasso();
        public RequestCreator Load(string path) => new RequestCreator(path);
    }

    public class RequestCreator : Java.Lang.Object
    {
        string path;
        internal RequestCreator(string path) { this.path = path; }
        public RequestCreator MemoryPolicy(MemoryPolicy policy, params MemoryPolicy[] additional) => this;
        public RequestCreator NoPlaceholder() => this;
        public RequestCreator NoFade() => this;
        /// <summary>
        /// The file is decoded at once on the calling thread, unlike Picasso, which loads in the
        /// background.
        /// </summary>
        public void Into(ImageView target) { target.SetImageBitmap(BitmapFactory.DecodeFile(Android.Net.Uri.Parse(path).Path)); }
    }
}
