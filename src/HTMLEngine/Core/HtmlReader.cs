namespace HTMLEngine.Core
{
    /// <summary>
    /// 解释器代理
    /// </summary>
    /// <param name="reader">解释器</param>
    internal delegate bool ReaderDelegate(Reader reader);
}
