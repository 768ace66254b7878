/*
 * Registers six consumable products with Unity Purchasing, keeps the store controller once
 * initialization succeeds, and starts purchases by product ID. Results are only logged and each
 * purchase is reported Complete, so nothing is granted or recorded here.
 */
using UnityEngine;
using UnityEngine.Purchasing;


public class PurchaseManager : MonoBehaviour, IStoreListener
{

    private IStoreController controller;
    // Use this for initialization
    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


        builder.AddProduct("XXZZMJ_Product006", ProductType.Consumable);
        builder.AddProduct("XXZZMJ_Product018", ProductType.Consumable);
        builder.AddProduct("XXZZMJ_Product030", ProductType.Consumable);
        builder.AddProduct("XXZZMJ_Product068", ProductType.Consumable);
        builder.AddProduct("XXZZMJ_Product128", ProductType.Consumable);
        builder.AddProduct("XXZZMJ_Product328", ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
       
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("购买结果");
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("购买失败");
    }

    public void OnPurchaseClicked(string productId)
    {
        // controller stays null until OnInitialized runs, so a click before initialization, or
        // after a failed one, throws a NullReferenceException.
        controller.InitiatePurchase(productId);
        Debug.Log("发起购买");
    }
}
