// Stand-in for Demigiant's DOTween (the tween engine is not rebuilt): the delegates, tween base types and options that the game's wraps name.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public bool isRelative;
        public bool isFrom;
    }

    /// <summary>
    /// The extension methods (SetEase, SetLoops, OnComplete, ...) live here in DOTween; the game's wrap exposes only the type.
    /// </summary>
    public static class TweenSettingsExtensions
    {
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tween where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
    }

    public class DOTweenSettings
    {
        public enum SettingsLocation
        {
            AssetsDirectory,
            DOTweenDirectory,
            DemigiantDirectory
        }
    }
}

namespace DG.Tweening.Core.Enums
{
    public enum UpdateNotice
    {
        None,
        RewindStep
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct UintOptions
    {
        /// <summary>Set by SetChangeValue when the end value is below the start value: a uint change cannot be negative.</summary>
        public bool isNegativeChangeValue;
    }

    public enum OrientType
    {
        None,
        ToPath,
        LookAtTransform,
        LookAtPosition
    }
}
