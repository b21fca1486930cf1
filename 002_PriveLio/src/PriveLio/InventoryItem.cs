using UnityEngine;
using System;

namespace PriveLio {
	[Serializable]
	public class InventoryItem {
		public string id;
		public string name;
		/** < Number of items.
			If it is -1, then the item is 'infinite' type */
		public int count;
		public bool consumable;

		/** Attach this flag if you don't want to notify this item to user. */
		public bool hidden;
		
		public InventoryItem () {
			this.id = string.Empty;
			this.name = string.Empty;
			this.count = 0;
			this.consumable = false;
			this.hidden = true;
		}
		
		public InventoryItem( string _id ) {
			InventoryItem item = null;
			item = Context.UncleBill.GetInventoryItemByID(_id);
			if( item == null ) {
				this.id = _id;
				return;
			}
			
			this.id = item.id;
			this.name = item.name;
			this.consumable = item.consumable;
			this.count = item.count;
			this.hidden = item.hidden;
            if (item.count < 0)
            {
                this.count = int.MaxValue;
            }
            else
            {
                this.count = item.count;
            }
		}
		public bool IsInfinite{ get{ return count == int.MaxValue || count< 0; } }
	}
}
