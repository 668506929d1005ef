/*
 * Extension methods that fill a TextView with a summary of the selected photos, turning byte
 * counts into readable sizes.
 */
using System;
using Android.Widget;

namespace PhotoR.MyClasses.Helpers
{
    public static class TextV
    {
        public static void AtualizaTexto(this TextView TextR, int nFotosSelecionadas, int Sizefotosselecionadas, int nSizefotosselecionadas)
        {
            // No selection clears the text rather than showing "(0)".
            if (nFotosSelecionadas == 0)
                TextR.Text = "";
            else
                TextR.Text = "(" + nFotosSelecionadas.ToString() + ") " + Sizefotosselecionadas.Converte() + " -> " + nSizefotosselecionadas.Converte();
        }

        public static string Converte(this int bytes)
        {
            if (bytes == 0) return "";
            double size = bytes;
            string[] labels = { "B", "KB", "MB", "GB", "TB" };
            int index = 0;
            // The comparison is strict: 1536 becomes 1.5 and prints as "1.50 KB", but exactly 1024
            // stays "1024.00 B". An int tops out near 2 GB, so the index never goes past "GB".
            while (size > 1024)
            {
                size = (size / 1024);
                index++;
            }

            return size.ToString("0.00 " + labels[index]);
        }

    }
}
