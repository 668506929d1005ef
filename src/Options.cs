/*
 * Menu choices; their ToString names are what menu selection reports.
 */
namespace PhotoR {
	public enum Options {
		resize,
		photos,
		settings,
		share,
		help,
		rate,
	}
}
