using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using PhotoR.MyClasses.EstruturasDados;

namespace PhotoR.MyClasses
{
    /// <summary>
    /// The batch of photos picked on the Resize screen; their shrunk copies are saved in
    /// Pictures/PhotoR.
    /// </summary>
    public class FotoFiles
    {
        Activity activity;
        string pasta;
        public List<SelectedFoto> FotosSelecionadas { get; } = new List<SelectedFoto>();

        public FotoFiles(Activity a)
        {
            activity = a;
            pasta = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath, "PhotoR");
            Directory.CreateDirectory(pasta);
        }

        /// <summary>
        /// Scales the photo down by the saved reduction percentage and saves it as JPEG under its
        /// source name, replacing the copy of an earlier batch.
        /// </summary>
        public void Adiciona(Android.Net.Uri uri)
        {
            Parametros parametros = new Parametros();
            MemoryStream original = new MemoryStream();
            using (Stream input = activity.ContentResolver.OpenInputStream(uri))
                input.CopyTo(original);
            original.Position = 0;
            string npath = System.IO.Path.Combine(pasta, System.IO.Path.GetFileNameWithoutExtension(uri.LastPathSegment) + ".jpg");
            int escala = 100 - parametros.ParametroPercentagemReducao;
            using (Bitmap foto = BitmapFactory.DecodeStream(original))
            using (Bitmap nova = Bitmap.CreateScaledBitmap(foto, foto.Width * escala / 100, foto.Height * escala / 100, true))
            using (FileStream output = File.Create(npath))
                nova.Compress(Bitmap.CompressFormat.Jpeg, parametros.ParametroQualidadeJPG, output);
            FotosSelecionadas.Add(new SelectedFoto { Path = uri.ToString(), NPath = npath, Size = (int)original.Length, NSize = (int)new FileInfo(npath).Length });
        }

        public List<SelectedFoto> ReadFotos()
        {
            return Directory.GetFiles(pasta, "*.jpg").OrderBy(f => f).Select(f => new SelectedFoto { NPath = f, NSize = (int)new FileInfo(f).Length }).ToList();
        }

        /// <summary>
        /// Sends the shrunk copies of the batch to the share chooser; MainActivity clears the batch
        /// when the share is not cancelled.
        /// </summary>
        public void FotoShare(Activity a)
        {
            if (FotosSelecionadas.Count == 0)
            {
                Toast.MakeText(a, a.GetString(Resource.String.NothingToShare), ToastLength.Long).Show();
                return;
            }
            Intent intent = new Intent(Intent.ActionSendMultiple);
            intent.SetType("image/jpeg");
            intent.PutParcelableArrayListExtra(Intent.ExtraStream, FotosSelecionadas.Select(f => (IParcelable)Android.Net.Uri.Parse("file://" + f.NPath)).ToList());
            a.StartActivityForResult(Intent.CreateChooser(intent, a.GetString(Resource.String.Share)), MainActivity.IMAGE_PICK_RESULT_CODE);
        }

        public void ClearAll()
        {
            FotosSelecionadas.Clear();
        }
    }
}
