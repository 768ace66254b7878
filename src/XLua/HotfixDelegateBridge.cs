/*
 * Keeps `DelegateBridge.DelegateBridgeList` as a growable, index-addressed table: `Get` returns
 * null past the end, and `Set` grows the table on demand.
 */
namespace XLua
{
    public static class HotfixDelegateBridge 
    {
        public static DelegateBridge Get(int idx)
        {
            if (idx < DelegateBridge.DelegateBridgeList.Length)
            {
                return DelegateBridge.DelegateBridgeList[idx];
            }
            return null;
        }
        
        public static void Set(int idx, DelegateBridge val)
        {
            if (idx >= DelegateBridge.DelegateBridgeList.Length)
            {
                // Grows the array to exactly idx + 1 and copies the old slots: with length 4,
                // `Set(6)` gives length 7, with slots 4 and 5 null.
                DelegateBridge[] new_array = new DelegateBridge[idx + 1];
                for (int i = 0; i < DelegateBridge.DelegateBridgeList.Length; i++)
                {
                    new_array[i] = DelegateBridge.DelegateBridgeList[i];
                }
                DelegateBridge.DelegateBridgeList = new_array;
            }
            DelegateBridge.DelegateBridgeList[idx] = val;
        }
    }
}
