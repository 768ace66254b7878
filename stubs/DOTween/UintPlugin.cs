// Stand-in for Demigiant's DOTween (the tween engine is not rebuilt): the plugin that tweens a uint, with DOTween's arithmetic and linear easing.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins
{
    public class UintPlugin
    {
        public void Reset(TweenerCore<uint, uint, UintOptions> t)
        {
            t.plugOptions.isNegativeChangeValue = false;
        }

        /// <summary>A from-tween runs from its end value to the target's current one (its end value added to that when relative).</summary>
        public void SetFrom(TweenerCore<uint, uint, UintOptions> t, bool setImmediately)
        {
            uint prevEndVal = t.endValue;
            t.endValue = t.getter();
            t.startValue = t.isRelative ? t.endValue + prevEndVal : prevEndVal;
            t.isFrom = true;
            if (setImmediately)
            {
                t.setter(t.startValue);
            }
        }

        public uint ConvertToStartValue(TweenerCore<uint, uint, UintOptions> t, uint value)
        {
            return value;
        }

        public void SetRelativeEndValue(TweenerCore<uint, uint, UintOptions> t)
        {
            t.endValue += t.startValue;
        }

        public void SetChangeValue(TweenerCore<uint, uint, UintOptions> t)
        {
            t.plugOptions.isNegativeChangeValue = t.endValue < t.startValue;
            t.changeValue = t.plugOptions.isNegativeChangeValue ? t.startValue - t.endValue : t.endValue - t.startValue;
        }

        public float GetSpeedBasedDuration(UintOptions options, float unitsXSecond, uint changeValue)
        {
            float res = changeValue / unitsXSecond;
            return res < 0 ? -res : res;
        }

        /// <summary>Writes through the setter the value at `elapsed` of `duration`, eased linearly (clamped to the ends).</summary>
        public void EvaluateAndApply(UintOptions options, Tween t, bool isRelative, DOGetter<uint> getter, DOSetter<uint> setter,
            float elapsed, uint startValue, uint changeValue, float duration, bool usingInversePosition, UpdateNotice updateNotice)
        {
            double ratio = duration <= 0 ? 1 : Math.Clamp(elapsed / (double)duration, 0, 1);
            double delta = changeValue * ratio;
            setter((uint)Math.Round(options.isNegativeChangeValue ? startValue - delta : startValue + delta));
        }
    }
}
