// Stand-in for TMPro.FontStyles (TextMesh Pro not available here).
namespace TMPro
{
    [System.Flags]
    public enum FontStyles
    {
        Normal = 0x0,
        Strikethrough = 0x40
    }
}
