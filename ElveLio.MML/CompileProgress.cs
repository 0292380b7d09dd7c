namespace ElveLio.MML
{
    /// <summary>
    /// コンパイル進捗状態
    /// </summary>
    public enum CompileProgress
    {
        /// <summary>
        /// 未処理
        /// </summary>
        Unprocessed,
        /// <summary>
        /// 解析エラー
        /// </summary>
        Pass1Error,
        /// <summary>
        /// 解析完了（成功）
        /// </summary>
        Pass1Done,
        /// <summary>
        /// コンパイルエラー
        /// </summary>
        Pass2Error,
        /// <summary>
        /// 作成完了（表示できる）
        /// </summary>
        Pass2Done,
        /// <summary>
        /// 再生準備完了
        /// </summary>
        AllDone
    }
}
