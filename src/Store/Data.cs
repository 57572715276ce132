/*
 * Describes the coin packs that can be bought and joins store product data to them. A ProductDef
 * holds the store ids for each platform, the coins granted and the cost in cents; the
 * three-argument constructor uses one id for both platforms. requestProductData sends both id
 * lists to IAP and, when the store answers, pairs each definition with its store entry and passes
 * the resulting FetchedProducts to the handler.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;

namespace Store {
	public static class Data {
		/// <summary>
		/// A single pack granting 1500 coins for 99 cents.
		/// </summary>
		public static readonly ProductDef[] COINS = new[]{
			new ProductDef("com.beltelor.windywayturbo.inapp.coins", 1500, 99)
		};

		public class ProductDef {
			public readonly string iOsId;
			public readonly string androidId;
			/// <summary>
			/// The Android id is the key used to match store entries in requestProductData.
			/// </summary>
			public string id { get { return androidId; } }
			public readonly int value;
			public readonly int cost;

			public ProductDef(string iOsId, string androidId, int value, int cost) {
				this.iOsId = iOsId; this.androidId = androidId;
				this.value = value; this.cost = cost;
			}

			public ProductDef(string id, int value, int cost) : this(id, id, value, cost) {}
		}

		public class FetchedProduct {
			public readonly string title, id, price, description;
			public readonly int value, cost; // value in app specific currency; cost in cents

			public FetchedProduct(IAPProduct iap, int value, int cost) {
				title = iap.title; id = iap.productId;
				price = iap.price; description = iap.description;
				this.value = value; this.cost = cost;
			}

			public FetchedProduct(string title, string id, string price, string description, int value, int cost) {
				this.title = title;
				this.id = id;
				this.price = price;
				this.description = description;
				this.value = value;
				this.cost = cost;
			}

			/// <summary>
			/// The cost is shown in dollars, so a cost of 99 prints as "c:$0.99".
			/// </summary>
			public override string ToString() {
				return
					"IAP[" + id
					+ "|title:" + title
					+ "|p:" + price + "|c:$" + cost / 100.0
					+ "|v:" + value
					+ "|" + description
					+ "]";
			}
		}
	}

	public static class DataExtensions {
		/// <summary> For further information please refer to LORVARELLib/IAP/IAPBridge </summary>
		public static void requestProductData(this Data.ProductDef[] productsDef, Action<Data.FetchedProduct[]> handler) {
			IAP.requestProductData(
				productsDef.map(p => p.iOsId),
				productsDef.map(p => p.androidId),
				list => {
					// The array is sized by the store's list but filled by position in
					// productsDef, so results follow the definition order, and the store's list
					// must not be longer than productsDef.
					var products = new Data.FetchedProduct[list.Count];
					for (var index = 0; index < list.Count; index++) {
						var id = productsDef[index].id;
						var p = list.Find((IAPProduct val) => val.productId == id);
						products[index] = new Data.FetchedProduct(p, productsDef[index].value, productsDef[index].cost);
					}

					handler(products);
			});
		}
	}
}
