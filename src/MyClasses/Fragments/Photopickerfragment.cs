/*
 * The Resize screen. Its button opens the system picker for one or more images, and each photo
 * returned is shrunk and added to the batch that MyGlobals.Ff holds for the whole app. A text then
 * shows the photo count and the sizes before and after shrinking. The view reads Ff whenever it is
 * built, so Ff must be set before this fragment is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PhotoR.MyClasses.EstruturasDados;
using PhotoR.MyClasses.Helpers;

namespace PhotoR.MyClasses.Fragments
{
    public class Photopickerfragment : Fragment
    {
        const int PICK_REQUEST_CODE = 1;
        View view;
        Button BPick;
        TextView MyText;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.photo_picker_fragment, container, false);
            BPick = (Button)view.FindViewById(Resource.Id.btnPick);
            MyText = (TextView)view.FindViewById(Resource.Id.txtTamanho);
            BPick.Click += BPick_Click;
            // The batch outlives this screen, so reopening it shows the batch again.
            MostraLote();
            return view;
        }

        void BPick_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            // The answer comes back to OnActivityResult below with PICK_REQUEST_CODE.
            StartActivityForResult(intent, PICK_REQUEST_CODE);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled pick, or a result for another request, leaves the batch as it was.
            if (requestCode != PICK_REQUEST_CODE || resultCode != Result.Ok)
                return;
            FotoFiles ff = ((MyGlobals)Application.Context).Ff;
            // Several photos come in ClipData, a single one in Data.
            if (data.ClipData != null)
                for (int i = 0; i < data.ClipData.ItemCount; i++)
                    ff.Adiciona(data.ClipData.GetItemAt(i).Uri);
            else
                ff.Adiciona(data.Data);
            MostraLote();
        }

        void MostraLote()
        {
            List<SelectedFoto> fotos = ((MyGlobals)Application.Context).Ff.FotosSelecionadas;
            // Both sums are in bytes, the originals first and then their shrunk copies.
            MyText.AtualizaTexto(fotos.Count, fotos.Sum(f => f.Size), fotos.Sum(f => f.NSize));
        }

        public override void OnDestroyView()
        {
            // Unhooks the handler added in OnCreateView, so the discarded button keeps no link to
            // this fragment.
            BPick.Click -= BPick_Click;
            base.OnDestroyView();
        }
    }
}
