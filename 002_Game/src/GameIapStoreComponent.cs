/*
 * In-app purchase store that builds its IAP object from an optional text file. It turns purchase
 * exceptions into ShopItem.BuyResult values and passes store refreshes on to the player profile.
 * The refresh handler is attached in OnStart and removed in OnStop, so it is only active while the
 * component runs. GetIapGameObject passes mData and the two seed strings to IAPGameObject. The
 * signature list and signature key go to the base store through overrides.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
    internal class GameIapStoreComponent : IapStoreComponent
    {
        /// <summary>
        /// mData is only overwritten when the file exists, so otherwise IAPGameObject receives
        /// whatever value mData currently holds.
        /// </summary>
        public string mData = "";
        public string mSeed1 = "<IAP_SEED_1>";
        public string mSeed2 = "<IAP_SEED_2>";

        protected override IAPGameObject GetIapGameObject()
        {
            string fileName = "GameIAPObject.txt";
            if (TalrolinStream.Exists(fileName))
            {
                mData = AssetStream.ReadAllText(fileName, false);
            }
            return new IAPGameObject(mData, mSeed1, mSeed2);
        }

        /// <summary>
        /// Cancellation and failure reported by the two purchase exceptions come back as a
        /// BuyResult. Any other exception leaves the method, including the
        /// OperationCanceledException thrown by ct.
        /// </summary>
        public async Task<ShopItem.BuyResult> BuyIap(string item, CancellationToken ct)
        {
            ShopItem.BuyResult result = ShopItem.BuyResult.None;
            try
            {
                await BuyItem(item, ct);
                // Checking ct after the await means a purchase that finishes after cancellation
                // throws instead of being reported as Success.
                ct.ThrowIfCancellationRequested();
                result = ShopItem.BuyResult.Success;
            }
            catch (PurchaseCanceledException)
            {
                result = ShopItem.BuyResult.Canceled;
            }
            catch (PurchaseFailedException ex)
            {
                // Most results map to the BuyResult of the same name. Canceled, PendingPurchase,
                // Unknown and Ok become Unknown-prefixed values, which keeps them apart from a
                // cancel reported through PurchaseCanceledException. For example, a failure with
                // Result Canceled gives UnknownCanceled, not Canceled. Values not listed here map
                // to Unknown.
                switch (ex.Result)
                {
                    case PurchaseResult.CRMOverLimit:
                        result = ShopItem.BuyResult.CRMOverLimit;
                        break;
                    case PurchaseResult.UnknownItem:
                        result = ShopItem.BuyResult.UnknownItem;
                        break;
                    case PurchaseResult.Canceled:
                        result = ShopItem.BuyResult.UnknownCanceled;
                        break;
                    case PurchaseResult.PendingPurchase:
                        result = ShopItem.BuyResult.UnknownPendingPurchase;
                        break;
                    case PurchaseResult.Unknown:
                        result = ShopItem.BuyResult.UnknownUnknown;
                        break;
                    case PurchaseResult.China_WrongAge:
                        result = ShopItem.BuyResult.China_WrongAge;
                        break;
                    case PurchaseResult.China_ReachedAmountLimit:
                        result = ShopItem.BuyResult.China_ReachedAmountLimit;
                        break;
                    case PurchaseResult.China_ReachedAmountMonthLimit:
                        result = ShopItem.BuyResult.China_ReachedAmountMonthLimit;
                        break;
                    case PurchaseResult.China_AgeLess:
                        result = ShopItem.BuyResult.China_AgeLess;
                        break;
                    case PurchaseResult.Ok:
                        result = ShopItem.BuyResult.UnknownOk;
                        break;
                    default:
                        result = ShopItem.BuyResult.Unknown;
                        break;
                }
            }
            return result;
        }

        public override async Task BuyItem(string item, CancellationToken ct)
        {
            await base.BuyItem(item, ct);
            ct.ThrowIfCancellationRequested();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Paired with the removal in OnStop, so a restart does not attach the handler twice.
            StoreRefreshed += IapStore_StoreRefreshed;
        }

        public override void OnStop()
        {
            base.OnStop();
            StoreRefreshed -= IapStore_StoreRefreshed;
        }

        private void IapStore_StoreRefreshed(object sender, StoreRefreshedArgs e)
        {
            // Every store refresh notifies the player profile through OnCrmRefreshed.
            World.GetGlobalComponent<PlayerProfileComponent>().OnCrmRefreshed();
        }

        protected override IEnumerable<Signature> GetSignatures()
        {
            // Only one signature entry is ever yielded.
            yield return new Signature("0.0.1", "<IAP_SIGNATURE>", 0ul, 0ul);
        }

        protected override uint[] GetSignatureKey()
        {
            return new uint[] { 0u, 0u, 0u, 0u };
        }
    }
}
