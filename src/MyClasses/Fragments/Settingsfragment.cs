/*
 * The Settings screen. It fills two fields with the reduction percentage and the JPEG quality from
 * Parametros. On Save, it checks both values and stores them together. FotoFiles reads Parametros
 * again for each photo it adds, so saved values apply from the next pick on.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using PhotoR.MyClasses.EstruturasDados;

namespace PhotoR.MyClasses.Fragments
{
    public class Settingsfragment : Fragment
    {
        View view;
        EditText TReducao;
        EditText TQualidade;
        Button BSave;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.settings_fragment, container, false);
            TReducao = (EditText)view.FindViewById(Resource.Id.edtReducao);
            TQualidade = (EditText)view.FindViewById(Resource.Id.edtQualidade);
            BSave = (Button)view.FindViewById(Resource.Id.btnSave);
            // Each Parametros built here starts from the values last stored.
            Parametros parametros = new Parametros();
            TReducao.Text = parametros.ParametroPercentagemReducao.ToString();
            TQualidade.Text = parametros.ParametroQualidadeJPG.ToString();
            BSave.Click += BSave_Click;
            return view;
        }

        void BSave_Click(object sender, EventArgs e)
        {
            int reducao, qualidade;
            // A reduction of 100 would leave no pixels; a bad field saves neither value.
            if (!int.TryParse(TReducao.Text, out reducao) || !int.TryParse(TQualidade.Text, out qualidade)
                || reducao < 1 || reducao > 99 || qualidade < 1 || qualidade > 100)
            {
                Toast.MakeText(Activity, GetString(Resource.String.SettingsInvalid), ToastLength.Long).Show();
                return;
            }
            // With reduction 30, FotoFiles scales by 100 - 30 = 70, so a 4000x3000 photo becomes
            // 2800x2100.
            Parametros parametros = new Parametros();
            parametros.ParametroPercentagemReducao = reducao;
            parametros.ParametroQualidadeJPG = qualidade;
            parametros.Grava();
            Toast.MakeText(Activity, GetString(Resource.String.SettingsSaved), ToastLength.Short).Show();
        }

        public override void OnDestroyView()
        {
            // Unhooks the Save handler from the button of the view being discarded.
            BSave.Click -= BSave_Click;
            base.OnDestroyView();
        }
    }
}
