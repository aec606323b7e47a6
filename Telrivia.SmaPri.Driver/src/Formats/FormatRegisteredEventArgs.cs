/*
 * Carries one flag with a format-registered notification: whether a commercial format was
 * registered, set once in the constructor and read back through a read-only property.
 */
using System;

using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Formats
{
	/// <summary>
	/// フォーマットの登録が完了したことを通知するイベントのパラメータを定義します。
	/// </summary>
	internal class FormatRegisteredEventArgs : EventArgs
	{
		private bool mCommercialUse;

        // 内部使用のためのインスタンスの初期化コードを記述します。
        public FormatRegisteredEventArgs(bool commercialUse)
		{
            mCommercialUse = commercialUse;
		}

        /// <summary>
        /// 商用フォーマットが登録された場合にtrueを返します。
        /// </summary>
        public bool CommercialUse
        {
            get { return mCommercialUse; }
        }
	}
}
