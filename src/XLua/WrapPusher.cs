// xLua (Tencent) generates these pushers beside the wraps (WrapPusher.cs) for the enum types they register;
// ObjectTranslator lives in the XLua stand-in (over KeraLua) here, so they are extension methods on it.
using System;

namespace XLua
{
    public static class WrapPusher
    {
        public static void PushDGTweeningCoreEnumsUpdateNotice(this ObjectTranslator translator, IntPtr L, DG.Tweening.Core.Enums.UpdateNotice val)
        {
            translator.Push(L, val);
        }

        public static void PushDGTweeningPluginsOptionsOrientType(this ObjectTranslator translator, IntPtr L, DG.Tweening.Plugins.Options.OrientType val)
        {
            translator.Push(L, val);
        }

        public static void PushDGTweeningCoreDOTweenSettingsSettingsLocation(this ObjectTranslator translator, IntPtr L, DG.Tweening.Core.DOTweenSettings.SettingsLocation val)
        {
            translator.Push(L, val);
        }
    }
}
