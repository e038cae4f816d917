using UnityEngine.Purchasing;

namespace Fenlera
{
    /// <summary>
    /// The outcome of one purchase, published on the message broker once the store and the server
    /// have answered. An asynchronous purchase succeeded at the store and is confirmed by the
    /// server later.
    /// </summary>
    public class PurchaseResult
    {
        public PurchaseResult(string sku, bool success, long productAmount, bool isAsynchronous, PurchaseFailureReason failureReason)
        {
            Sku = sku;
            Success = success;
            ProductAmount = productAmount;
            IsAsynchronous = isAsynchronous;
            FailureReason = failureReason;
        }

        public string Sku { get; private set; }

        public bool Success { get; private set; }

        /// <summary>
        /// The hints the product holds.
        /// </summary>
        public long ProductAmount { get; private set; }

        public bool IsAsynchronous { get; private set; }

        /// <summary>
        /// Only meaningful when Success is false.
        /// </summary>
        public PurchaseFailureReason FailureReason { get; private set; }
    }
}
