#pragma warning disable 1591
// The R of PhotoR, in the form Xamarin.Android's build generates it, written out: ids keep these values.

[assembly: global::Android.Runtime.ResourceDesignerAttribute("PhotoR.Resource", IsApplication=true)]

namespace PhotoR
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int down_arrow = 2130837504;
			public const int ic_gallery = 2130837505;
			public const int ic_rate = 2130837506;
			public const int ic_resize = 2130837507;
			public const int ic_settings = 2130837508;
			public const int ic_share = 2130837509;
			public const int up_arrow = 2130837510;
		}

		public partial class Id
		{
			public const int btnExpander = 2131034112;
			public const int btnPick = 2131034113;
			public const int btnSave = 2131034114;
			public const int btnShare = 2131034115;
			public const int drawerListView = 2131034116;
			public const int edtQualidade = 2131034117;
			public const int edtReducao = 2131034118;
			public const int Fragment_Layout = 2131034119;
			public const int imageView1 = 2131034120;
			public const int ivMenuImage = 2131034121;
			public const int menuIconImageView = 2131034122;
			public const int mytext = 2131034123;
			public const int photoslist = 2131034124;
			public const int textViewActionBar = 2131034125;
			public const int txtDescription = 2131034126;
			public const int txtMnuItem = 2131034127;
			public const int txtTamanho = 2131034128;
		}

		public partial class Layout
		{
			public const int list_photos_fragment = 2130903040;
			public const int Main = 2130903041;
			public const int mainmnuitem = 2130903042;
			public const int photo_picker_fragment = 2130903043;
			public const int Photolistitem = 2130903044;
			public const int settings_fragment = 2130903045;
		}

		public partial class String
		{
			public const int ButtonMyPhotos_Text = 2130968576;
			public const int lblPhotosDescription = 2130968577;
			public const int lblResizeDescription = 2130968578;
			public const int lblSettingsDescription = 2130968579;
			public const int menu_photos = 2130968580;
			public const int NothingToShare = 2130968581;
			public const int permissionrationale = 2130968582;
			public const int rate = 2130968583;
			public const int Resize = 2130968584;
			public const int Settings = 2130968585;
			public const int SettingsInvalid = 2130968586;
			public const int SettingsSaved = 2130968587;
			public const int Share = 2130968588;
		}
	}
}
