namespace HTMLEngine.Core
{
    /// <summary>
    /// 水平方向对齐
    /// </summary>
    internal enum TextAlign
    {
        /// <summary>
        /// Left is 0 and the default.
        /// </summary>
        Left,
        Right,
        Center,
        Justify
    }

    /// <summary>
    /// 绘制文本装饰
    /// 添加下划线/删除线
    /// </summary>
    [System.Flags]
    internal enum DrawTextDeco
    {
        /// <summary>
        /// A flag set: Underline plus Strike gives 3.
        /// </summary>
        None = 0,
        Underline = 1,
        Strike = 2
    }

    /// <summary>
    /// 字体格式
    /// </summary>
    [System.Flags]
    internal enum FontStyle
    {
        /// <summary>
        /// 常规
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 粗体
        /// </summary>
        Bold = 1,

        /// <summary>
        /// 斜体
        /// </summary>
        Italic = 2,

        /// <summary>
        /// 下划线
        /// </summary>
        Underline = 4,

        /// <summary>
        /// 删除线
        /// </summary>
        Strike = 8
    }
}
