/*
 * Shows the saved photos in a list, with a count label and a share button. OnCreateView inflates
 * the layout and wires the button. OnResume builds a fresh ImageAdapterPhotos, which loads the
 * photo list from the global Ff. OnDestroyView unhooks the button and disposes the adapter.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace PhotoR.MyClasses.Fragments
{
    public class Photoslistfragment : Fragment
    {
        View view;
        ListView imagelist;
        Button BShare;
        TextView MyText;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The fragment object survives configuration changes, but OnCreateView still runs
            // again, so the view fields are re-fetched each time.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.list_photos_fragment, container, false);
            imagelist = (ListView)view.FindViewById(Resource.Id.photoslist);
            BShare = (Button)view.FindViewById(Resource.Id.btnShare);
            MyText = (TextView)view.FindViewById(Resource.Id.mytext);
            // Removed again in OnDestroyView, so each inflated button holds exactly one handler.
            BShare.Click += BShare_Click;
            return view;
        }

        void BShare_Click(object sender, EventArgs e)
        {
            ((MyGlobals)Application.Context).Ff.FotoShare(Activity);
        }

        public override void OnResume()
        {
            base.OnResume();
            // A new adapter on each resume re-reads the saved photos, picking up ones added while
            // away; the one it replaces releases its images first.
            imagelist.Adapter?.Dispose();
            imagelist.Adapter = new ImageAdapterPhotos(Activity);
            // With three photos the label reads "3 - " followed by the localized button text.
            MyText.Text = imagelist.Adapter.Count.ToString() + " - " + GetString(Resource.String.ButtonMyPhotos_Text);
        }

        public override void OnDestroyView()
        {
            BShare.Click -= BShare_Click;
            // Relies on OnResume having set an adapter before the view is destroyed.
            imagelist.Adapter.Dispose();
            base.OnDestroyView();
        }

    }

}
