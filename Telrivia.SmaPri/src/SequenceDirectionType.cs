namespace Telrivia.SmaPri
{
	/// <summary>
	/// 連番印字時の加算・減算を定義したリテラルです。
	/// </summary>
	internal enum SequenceDirectionType
	{
		/// <summary>
		/// 加算
		/// </summary>
		Addition = 0,

		/// <summary>
		/// 減算
		/// </summary>
		Subtraction = 1
	}
}
