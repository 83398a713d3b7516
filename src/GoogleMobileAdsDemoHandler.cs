using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Sample handler that accepts only the SKUs listed in validSkus.
/// </summary>
public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler
{
    // List of products
    private readonly string[] validSkus = new string[] { "android.test.purchased" };

    /// <summary>
    /// Process the IInAppPurchaseResult fired by the InAppPurchaseProcessor.
    /// </summary>
    /// <param name="result">The result object associated with the successful purchase.</param>
    public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
    {
        // The purchase is finished before the success message is set.
        result.FinishPurchase();
        GoogleMobileAdsDemoScript.OutputMessage = "Purchase Succeeded! Credit user here.";
    }

    /// <summary>
    /// Determines whether the purchase is valid.
    /// </summary>
    /// <returns><c>true</c>, if purchase was valid, <c>false</c> otherwise.</returns>
    /// <param name="sku">Sku to check.</param>
    public bool IsValidPurchase(string sku)
    {
        foreach (string validsku in validSkus)
        {
            // This is an exact, case-sensitive match. Any SKU not in the list, including null,
            // returns false.
            if (sku == validsku)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Public key associated with the app. Unused in this sample. Only used by older apps.
    /// </summary>
    /// <value>my public key</value>
    public string AndroidPublicKey
    {
        get
        {
			return null;
        }
    }
}
