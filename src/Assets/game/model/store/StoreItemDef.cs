/*
 * Holds a store entry's key and its amount, which is 0 when the config has no amount.
 */
using OEPFramework;

namespace Assets.game.model.store
{
	public class StoreItemDef
	{
		public string key;
		public int amount;

		public StoreItemDef(string key, RawNode config)
		{
			this.key = key;
			this.amount = config.GetInt("amount", 0);
		}
	}
}
