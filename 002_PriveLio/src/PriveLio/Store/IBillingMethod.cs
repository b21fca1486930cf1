/*
 * A store's billing: GooglePlayStoreAPI or AmazonStoreAPI. Callbacks answer "success" or an error.
 */
using System;

namespace PriveLio.Store
{
	public interface IBillingMethod
	{
		void Initialize(Action<string> callback);
		void Purchase(string productIdentifier, bool consumable, Action<string> callback);
		void RestoreAllTransactions(Action<string[]> callback);
		void OpenStore(string storeParam = null, bool reviewPage = false);
	}
}
