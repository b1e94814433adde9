/*
 * Builds one StoreItemDef per entry of the config dictionary, named by the entry key, in the
 * dictionary's enumeration order.
 */
using OEPFramework;

namespace Assets.game.model.store
{
	public class StoreDef
	{
		public StoreItemDef[] items;
		
		public StoreDef(RawNode config)
		{
			var dict = config.dictionary;
			var itemIndex = 0;

			this.items = new StoreItemDef[dict.Count];

			foreach (var entry in dict)
			{
				this.items[itemIndex++] = new StoreItemDef(entry.Key, config.GetNode(entry.Key));
			}
		}
	}
}
