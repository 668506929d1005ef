/*
 * Keeps two integer settings, a JPEG quality and a reduction percentage, stored as strings in the
 * private "PhotoR" shared preferences. The constructor loads them through Carrega, and Grava
 * writes both back.
 */
using Android.App;
using Android.Content;
using System;

namespace PhotoR.MyClasses.EstruturasDados
{
    public class Parametros {
        public int ParametroQualidadeJPG { get; set; }
        public int ParametroPercentagemReducao { get; set; }

        public Parametros()
        {
            Carrega();
        }

        public void Carrega()
        {
            ISharedPreferences _prefs = Android.App.Application.Context.GetSharedPreferences("PhotoR", FileCreationMode.Private);
            try
            {
                // A missing key gives null and int.Parse throws, as does non-numeric text; the
                // catch then resets both values to defaults, even if only one failed.
                ParametroPercentagemReducao = int.Parse(_prefs.GetString("reducao",null));
                ParametroQualidadeJPG = int.Parse(_prefs.GetString("qualidade",null));
            }
            catch (Exception)
            {
                ParametroPercentagemReducao = 50;
                ParametroQualidadeJPG = 70;
            }
        }

        public void Grava()
        {
            ISharedPreferences _prefs = Android.App.Application.Context.GetSharedPreferences("PhotoR", FileCreationMode.Private);
            ISharedPreferencesEditor _edit = _prefs.Edit();
            _edit.PutString("reducao", ParametroPercentagemReducao.ToString());
            _edit.PutString("qualidade", ParametroQualidadeJPG.ToString());
            // Commit writes synchronously, so the values are on disk when Grava returns.
            _edit.Commit();
        }
    }
}
