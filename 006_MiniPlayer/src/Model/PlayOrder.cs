using System.Runtime.CompilerServices;

namespace MiniPlayer.Model {
	/// <summary>
	/// Play order choices; enum names are the values stored or compared, so renaming changes them.
	/// </summary>
	public enum PlayOrder {
		Random,		// ランダム
		Order,		// 順番
		ListLoop,	// リストループ
		SingleLoop	// 単曲ループ
	}
}
