// Stand-in for Demigiant's DOTween46 (the uGUI tween shortcuts are not rebuilt): the game loads this assembly by name and lists its types.
namespace DG.Tweening
{
    /// <summary>
    /// DOTween46's uGUI shortcuts (DOFade on a CanvasGroup, DOColor on a Graphic, ...) live here; nothing in the game calls them.
    /// </summary>
    public static class ShortcutExtensions46
    {
    }
}
