/*
 * Lists the text drawing effects: plain, shadowed or outlined.
 */
namespace HTMLEngine.Core
{
    /// <summary>
    /// 绘制文本效果
    /// </summary>
    public enum DrawTextEffect
    {
        None,
        Shadow,
        Outline
    }
}
