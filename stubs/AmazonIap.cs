// Stand-in for the Amazon IAP plugin (com.amazon.device.iap.cpt), the Amazon billing: not the store. It answers
// from a catalogue of prices that its host gives, fails with no network, and declines every purchase unless a
// test's own call sets it to pay.
using System;
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public class SkusInput { public List<string> Skus; }
    public class SkuInput { public string Sku; }
    public class ResetInput { public bool Reset; }
    public class NotifyFulfillmentInput { public string ReceiptId, FulfillmentResult; }
    public class RequestOutput { public string RequestId; }
    public class ProductData { public string Sku, ProductType, Price; }
    public class AmazonUserData { public string UserId, Marketplace; }

    public class PurchaseReceipt
    {
        public string ReceiptId, Sku, ProductType;
        public long PurchaseDate, CancelDate;
    }

    public class GetProductDataResponse
    {
        public string RequestId, Status;
        public Dictionary<string, ProductData> ProductDataMap;
    }

    public class PurchaseResponse
    {
        public string RequestId, Status;
        public AmazonUserData AmazonUserData;
        public PurchaseReceipt PurchaseReceipt;
    }

    public class GetPurchaseUpdatesResponse
    {
        public string RequestId, Status;
        public List<PurchaseReceipt> Receipts;
    }

    public interface IAmazonIapV2
    {
        RequestOutput GetProductData(SkusInput skusInput);
        RequestOutput Purchase(SkuInput skuInput);
        RequestOutput NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput);
        RequestOutput GetPurchaseUpdates(ResetInput resetInput);
        void AddPurchaseResponseListener(Action<PurchaseResponse> listener);
        void RemovePurchaseResponseListener(Action<PurchaseResponse> listener);
        void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener);
        void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> listener);
        void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener);
        void RemoveGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener);
    }

    // Answers each request at once, through the listeners, with "SUCCESSFUL" or "FAILED".
    public class AmazonIapV2Impl : IAmazonIapV2
    {
        public static readonly AmazonIapV2Impl Instance = new AmazonIapV2Impl();

        // Given by the host: each product's type and price, by the last part of its sku (after the last dot).
        public static Dictionary<string, ProductData> catalogue = new Dictionary<string, ProductData>();
        // Set by a test's own call only: unless it is true, every purchase is declined.
        public static bool pays;
        // The paid receipts of all but consumables, which a restore hands back.
        static readonly List<PurchaseReceipt> owned = new List<PurchaseReceipt>();
        static int requests;

        Action<PurchaseResponse> purchaseListeners;
        Action<GetProductDataResponse> productDataListeners;
        Action<GetPurchaseUpdatesResponse> purchaseUpdatesListeners;

        internal static void Reset()
        {
            pays = false;
            owned.Clear();
            Instance.purchaseListeners = null;
            Instance.productDataListeners = null;
            Instance.purchaseUpdatesListeners = null;
        }

        static bool Online { get { return UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable; } }
        /// <summary>
        /// Only these two statuses come here: an unknown sku gives FAILED, and buying an owned item
        /// again succeeds, where the plugin reports INVALID_SKU and ALREADY_PURCHASED.
        /// </summary>
        static string Status(bool ok) { return ok ? "SUCCESSFUL" : "FAILED"; }

        static ProductData Find(string sku)
        {
            ProductData data;
            return catalogue.TryGetValue(sku.Substring(sku.LastIndexOf('.') + 1), out data) ? data : null;
        }

        public RequestOutput GetProductData(SkusInput skusInput)
        {
            var output = new RequestOutput { RequestId = (++requests).ToString() };
            var map = new Dictionary<string, ProductData>();
            foreach (var sku in skusInput.Skus)
            {
                var data = Find(sku);
                if (data != null) map[sku] = new ProductData { Sku = sku, ProductType = data.ProductType, Price = data.Price };
            }
            if (productDataListeners != null)
                productDataListeners(new GetProductDataResponse { RequestId = output.RequestId, Status = Status(Online), ProductDataMap = map });
            return output;
        }

        public RequestOutput Purchase(SkuInput skuInput)
        {
            var output = new RequestOutput { RequestId = (++requests).ToString() };
            var data = Find(skuInput.Sku);
            bool paid = pays && Online && data != null;
            var receipt = new PurchaseReceipt { Sku = skuInput.Sku, ProductType = data == null ? null : data.ProductType };
            if (paid)
            {
                receipt.ReceiptId = "receipt-" + output.RequestId;
                receipt.PurchaseDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                if (receipt.ProductType != "CONSUMABLE") owned.Add(receipt);
            }
            // The user data is fixed here, whatever the device, whereas the plugin gives the
            // signed-in Amazon customer's id and marketplace.
            if (purchaseListeners != null)
                purchaseListeners(new PurchaseResponse
                {
                    RequestId = output.RequestId, Status = Status(paid), PurchaseReceipt = receipt,
                    AmazonUserData = new AmazonUserData { UserId = "local-user", Marketplace = "local" }
                });
            return output;
        }

        /// <summary>
        /// The fulfilment is ignored here and changes nothing, whereas the plugin reports it to the
        /// Amazon service.
        /// </summary>
        public RequestOutput NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput)
        {
            return new RequestOutput { RequestId = (++requests).ToString() };
        }

        /// <summary>
        /// The reset flag is ignored here, so every call hands back all owned receipts, whereas the
        /// plugin, given false, gives only the receipts that are new since its last call.
        /// </summary>
        public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
        {
            var output = new RequestOutput { RequestId = (++requests).ToString() };
            if (purchaseUpdatesListeners != null)
                purchaseUpdatesListeners(new GetPurchaseUpdatesResponse
                {
                    RequestId = output.RequestId, Status = Status(Online), Receipts = Online ? new List<PurchaseReceipt>(owned) : new List<PurchaseReceipt>()
                });
            return output;
        }

        public void AddPurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners += listener; }
        public void RemovePurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners -= listener; }
        public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners += listener; }
        public void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners -= listener; }
        public void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener) { purchaseUpdatesListeners += listener; }
        public void RemoveGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener) { purchaseUpdatesListeners -= listener; }
    }
}
