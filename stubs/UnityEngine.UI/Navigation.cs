// Stand-in for UnityEngine.UI.Navigation (engine not available here).
namespace UnityEngine.UI
{
    public struct Navigation
    {
        /// <summary>
        /// Unlike Unity's enum, Horizontal, Vertical and Automatic are absent.
        /// </summary>
        public enum Mode
        {
            None = 0,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }
}
