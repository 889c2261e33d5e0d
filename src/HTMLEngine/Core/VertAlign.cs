namespace HTMLEngine.Core
{
    /// <summary>
    /// 垂直方向对齐
    /// </summary>
    internal enum VertAlign
    {
        /// <summary>
        /// Top is 0 and the default.
        /// </summary>
        Top,
        Middle,
        Bottom
    }
}
