/*
 * Adapts the photo list, read once from the global Ff.ReadFotos at construction, into list rows.
 * Each row shows the image at NPath, loaded by Picasso. Every row this adapter inflates is kept in
 * views, so Dispose can release their drawables. GetItem and GetItemId both just return the
 * position.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using Com.Squareup.Picasso;
using System;
using Android.Runtime;
using System.Collections.Generic;
using Java.Lang;
using PhotoR.MyClasses.EstruturasDados;

namespace PhotoR.MyClasses
{
    class ImageAdapterPhotos : BaseAdapter
    {
        Activity activity;
        /// <summary>
        /// Holds each row inflated here, recycled or not; only Dispose reads it.
        /// </summary>
        private readonly JavaList<View> views = new JavaList<View> ();
        List<SelectedFoto> FotosSelecionadas;

        public ImageAdapterPhotos(Activity a)
        {
            this.activity = a;
            this.FotosSelecionadas = ((MyGlobals)Application.Context).Ff.ReadFotos ();
        }

        public override int Count 
        {
            get { return FotosSelecionadas.Count; }
        }

        public override Java.Lang.Object GetItem(int position) {
            return position;
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            
            ViewHolder1 holder = null;
            View view = convertView;
            // A recycled row brings its holder along. Id keeps the position from its first
            // inflation and is not updated on reuse.
            if (view != null)
                holder = (ViewHolder1)view.Tag;
            
            if (holder == null) {
                holder = new ViewHolder1();
                view = activity.LayoutInflater.Inflate(Resource.Layout.Photolistitem, null);
                holder.Imageview = (ImageView)view.FindViewById(Resource.Id.imageView1);
                holder.Imageview.SetScaleType (ImageView.ScaleType.CenterInside);
                holder.Id = position;
                view.Tag = holder;
                views.Add (view);
            }

            // NoCache and NoStore keep Picasso from both reading and filling its memory cache, so
            // each bind decodes the file from disk again.
            Picasso.With (activity).Load ("file:///" + FotosSelecionadas [position].NPath)
                .MemoryPolicy (MemoryPolicy.NoCache, MemoryPolicy.NoStore)
                .NoPlaceholder()
                .NoFade ()
                .Into(holder.Imageview);

            return view;
        }

        protected override void Dispose (bool disposing)
        {
            foreach (var view in views) {
                var holder = (ViewHolder1) view.Tag;
                var imageView = holder.Imageview;
                // A row without a drawable throws a NullReferenceException here. The catch skips
                // that row, so the rest are still released.
                try {
                    imageView.Drawable.Dispose ();
                    imageView.SetImageBitmap (null);
                    imageView = null;
                } catch (System.Exception) {
                }
            }
            
            base.Dispose (disposing);
        }
    }

    public class ViewHolder1 : Java.Lang.Object
    {
        public ImageView Imageview { get; set; }
        public int Id { get; set; }
    }
}
