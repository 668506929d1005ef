/*
 * Drives a menu list whose rows show a text and an image resource by position. Tapping a row
 * raises actionMenuSelected with the name of the Options value at that position. The three arrays
 * are parallel: Count comes from the text array, so the image and options arrays must be at least
 * as long. Each holder wires the row's Click once, and GetView swaps in a new callback on every
 * bind.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using System.Linq;
using System;
using Android.Runtime;
using Java.Lang;

namespace PhotoR.MyClasses
{
	class MenuListAdapterClass : BaseAdapter<string>
	{
		private Activity _context;
        private string[] _mnuText;
        private int[] _mnuImage;
        private readonly JavaList<View> views = new JavaList<View> ();
		internal event Action<string> actionMenuSelected;
        Options[] _options;
       
        public MenuListAdapterClass (Activity context,string[] strMnu, int[] intImage,Options[] options): base()
		{
			_context = context;
            _mnuText = strMnu;
		    _mnuImage = intImage;
            _options = options;
        }

        /// <summary>
        /// Returns the enum name, so Options.share yields "share".
        /// </summary>
        public override string this[int position]
		{
            get
			{
				return _options[position].ToString();
			}
		}

        public override int Count
		{
            get
			{
                return _mnuText.Count();
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            MenuListViewHolderClass holder;
			View view = convertView; // re-use an existing view, if one is available

			if (view == null)
			{
				// Passing parent with attachToRoot false applies the row's layout params without
				// adding it to the list yet.
				view = _context.LayoutInflater.Inflate(Resource.Layout.mainmnuitem, parent, false);
				holder = new MenuListViewHolderClass();
				holder.txtMnuText = view.FindViewById<TextView>(Resource.Id.txtMnuItem);
				holder.ivMenuImg = view.FindViewById<ImageView>(Resource.Id.ivMenuImage);
				holder.initialize (view);
				view.Tag = holder;
                views.Add (view);
            } else {
				holder = (MenuListViewHolderClass)view.Tag;
			}

            // Reassigned on every bind, so a recycled row reports its current position rather than
            // the one it was created for.
            holder.viewClicked = () =>
			{
				// With no subscriber, a tap does nothing.
				if (actionMenuSelected != null)
					actionMenuSelected(_options[position].ToString());
			};

            holder.txtMnuText.Text = _mnuText[position];
            holder.ivMenuImg.SetImageResource(_mnuImage[position]);
			return view;
		}


		protected override void Dispose(bool disposing)
		{
			// Unhooks the click handler of every row inflated by this adapter.
			foreach (View v in views) {
				MenuListViewHolderClass holder = (MenuListViewHolderClass) v.Tag;
				holder.finalize (v);
			}
			base.Dispose (disposing);
		}

	}

	/// <summary>
	/// Owns the row's click wiring. initialize and finalize attach and detach one handler, which
	/// forwards to whatever viewClicked currently holds.
	/// </summary>
	class MenuListViewHolderClass: Java.Lang.Object
    {
        internal Android.Widget.TextView txtMnuText;
        internal Android.Widget.ImageView ivMenuImg;
		internal Action viewClicked { get; set; }

		public void initialize(View view) {
			view.Click += View_Click;
		}

		void View_Click(object sender, EventArgs e)
		{
			viewClicked();
		}

		public void finalize(View view) {
			view.Click -= View_Click;
		}
	}
}
