/*
 * Checks in-app purchases from Lua. AppPay reports cancel or ok to Lua depending on the test
 * approval switch. Unknown products fail without any event, and restore needs both an initialized
 * store and iOS.
 */
using System.Reflection;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests
{
    const string Create = "P = CS.UnityEngine.GameObject('Purchaser'):AddComponent(typeof(CS.CompleteProject.Purchaser)) ";

    // Purchaser's store controller is static: each test starts uninitialized.
    static void Store()
    {
        // Nulling every static non-public field resets the shared store state, so Create
        // initializes from scratch.
        foreach (var field in typeof(Purchaser).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
        {
            field.SetValue(null, null);
        }
        BridgeTests.Wrapper();
    }

    [Fact]
    public void AppPayBuysThroughThePurchaserUnpaidOrPaid()
    {
        Store();
        Assert.Contains("OnInitialized: PASS", Game.Lua(Create));
        Assert.Contains("LUA: OnIAPEvent\tcancel\tXXZZMJ_Product006", Game.Lua("W:AppPay('XXZZMJ_Product006')"));
        // The approval switch is global, so the finally block puts it back even if the assertion
        // fails.
        UnityPurchasing.SetPaymentApprovedForTests(true);
        try
        {
            Assert.Contains("LUA: OnIAPEvent\tok\tXXZZMJ_Product006", Game.Lua("W:AppPay('XXZZMJ_Product006')"));
        }
        finally
        {
            UnityPurchasing.SetPaymentApprovedForTests(false);
        }
        string unknown = Game.Lua("W:AppPay('XXZZMJ_Product999')");
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", unknown);
        Assert.DoesNotContain("OnIAPEvent", unknown);
    }

    [Fact]
    public void RestoreAsksTheStoreOnlyOnIosOnceInitialized()
    {
        Store();
        // The first restore runs in the same chunk as Create, before the store is initialized.
        Assert.Contains("RestorePurchases FAIL. Not initialized.", Game.Lua(Create + "P:RestorePurchases()"));
        Assert.Contains("Not supported on this platform. Current = Android", Game.Lua("P:RestorePurchases()"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: True", Game.Lua("P:RestorePurchases()"));
    }

    [Fact]
    public void PurchaseManagerStartsTheStoreAndLogsAPurchase()
    {
        Game.Boot();
        Game.Lua("M = CS.UnityEngine.GameObject('PurchaseManager'):AddComponent(typeof(CS.PurchaseManager))");
        // The purchase manager logs the failure line first and the start line after it.
        Assert.Contains("购买失败\n发起购买", Game.Lua("M:OnPurchaseClicked('XXZZMJ_Product018')"));
    }
}
