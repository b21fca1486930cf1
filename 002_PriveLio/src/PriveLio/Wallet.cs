/*
 * Keeps the player's item counts. The static Wallet forwards calls to the current WalletInstance,
 * which holds a list of InventoryItem entries and persists them in PlayerPrefs under
 * "wallet_inventory" as a flat JSON array alternating id and count. An instance is built from the
 * context, and Load must run before Gain, Use, Refund or Save; calls on an unloaded instance log
 * an error but still proceed, except Save, which refuses. Count changes are reported through
 * itemChangedCallback, and loading ends with loadingDoneCallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	// ==========================================================
	// 재화시스템 정적 인터페이스
	// ==========================================================
	public static class Wallet
	{
		private static WalletInstance _current;
		
		public static	WalletInstance	current
		{
			get
			{
				if( null == _current )
				{
					Debug.LogError( "Wallet.current is null");
				}

				return _current;
			}

			set
			{
				// Assigning a new wallet first saves the outgoing one if it was loaded, so its
				// counts are kept; an unloaded one is skipped because its Save would refuse
				// anyway.
				if( null != _current && _current.loaded )
					_current.Save();

				_current = value;
			}
		}

		public static bool IsValid()
		{
			return	_current != null && _current.loaded;
		}
		
		// ==========================================================
		// event handler
		// ==========================================================
		public static event System.Action<InventoryItem, int> itemChangedCallback;
		public static event System.Action loadingDoneCallback;
		
		/// <summary>
		/// Both events are dropped while _current is null, for instance when an instance loads
		/// before being assigned as current, and when nobody has subscribed.
		/// </summary>
		public static void	FireItemChangedEvent( InventoryItem item, int	count )
		{
			if( null != _current && null != itemChangedCallback )
				itemChangedCallback( item, count );
		}

		public static void	FireLoadingDoneEvent()
		{
			if( null != _current && null != loadingDoneCallback )
				loadingDoneCallback();		
		}

		// ==========================================================
		// Wallet에서 호출되는 함수들
		// ==========================================================
		// 저장
		public	static bool				Save()									{ if( null != current ) return current.Save();		 		return false; }

		// item 가져오기
		public static InventoryItem		Get( string id )						{ if( null != current ) return current.Get(id);		 		return null;	}
		/// <summary>
		/// Each forwarder reads through the current getter, so with no wallet set it logs an error
		/// and returns 0, false or null, or does nothing.
		/// </summary>
		public	static int				GetItemCount( string id )				{ if( null != current ) return current.GetItemCount(id);	return 0;		}
		public	static void				Gain( ShopItem newItem, string where=null ) { if( null != current ) current.Gain(newItem, where); }
		public	static void				Gain( string inventoryItemId, int count, string where=null ) { if( null != current ) current.Gain(inventoryItemId, count, where); } 
		public	static bool				Use( string id, int count = 1, string where=null ) { if( null != current ) return current.Use(id, count, where); return false; }
		public	static void				Refund( ShopItem newItem )				{ if( null != current ) current.Refund(newItem); 	}
		
		public static List<InventoryItem>	inventory		{ get { if( null != current ) return current.inventory;	return null; } }
		public static bool					hasNonConsumable{ get { if( null != current ) return current.hasNonConsumable; return false; } }

		public	static void					MigrationFromBalanceToInventory( string inventoryItemId )	{ if( null != current ) current.MigrationFromBalanceToInventory( inventoryItemId ); }
	}



	//============================================================
	// 실제 재화 데이터를 들고 있는 재화 시스템
	//============================================================
	public class	WalletInstance
	{
		UncleBillContext		_cntx;
		bool					_loaded;
		
		List<InventoryItem>		_items	= new List<InventoryItem>();

		/// <summary>
		/// Seeds an entry for each consumable item in the context catalog; non-consumable items
		/// only appear later, through Load or Gain.
		/// </summary>
		public WalletInstance( UncleBillContext cntx )
		{
			_cntx = cntx;
			_loaded = false;

			// 초기 item 리스트 생성
			foreach( InventoryItem itemInfo in _cntx.inventoryItems )
			{
				if( itemInfo.consumable )
					_items.Add( new InventoryItem( itemInfo.id ) );
			}
		}
		
		public bool loaded { get { return _loaded; } }

		public List<InventoryItem>	inventory
		{
			get
			{
				if( !_loaded )
				{
					Debug.LogError( "Accessing Unloaded Wallet" );
				}

				return _items;
			}
		}
		
		/// <summary>
		/// Reads the array in pairs: ["gold", 120, "gem", 5] sets gold to 120 and gem to 5, with
		/// Convert accepting whatever numeric type the JSON parser boxed.
		/// </summary>
		void	loadInternal( ArrayList newInventory )
		{
			if( null != newInventory )
			{
				for( int i = 0; i < newInventory.Count; i += 2 )
				{
					string		itemId	= newInventory[i] as string;
					int			count	= System.Convert.ToInt32( newInventory[i+1] );
					
					// 일단 아이템 해시에 존재하지 않는다는 것은, 유저 플레이 중, 새 버전이 서버에서 내려왔고, 그 버전에 해당 아이템이존재하지 않는 다는 것일 수 있으므로 해시에 업데이트 한다.
					InventoryItem	item	= Get( itemId ); 
					// Ids missing from the list are added only if the context catalog knows them;
					// unknown ids are skipped with a warning and so vanish at the next Save.
					if( null == item )
					{
						InventoryItem itemInfo = _cntx.GetInventoryItemByID(itemId);
						if( null != itemInfo )
						{
							item = new InventoryItem(itemId);
							_items.Add( item );
						}
						else
						{
							Debug.LogWarning( "Wallet.Load ItemID Not Found : " + itemId );
							continue;
						}
					}
					
					// The stored count replaces the current one rather than adding to it.
					item.count = count;
					
					Wallet.FireItemChangedEvent( item, count );
				}
			}
			else
			{
				// A null parse result only logs a warning; loading-done is still raised below.
				Debug.LogWarning( "Error loading wallet_inventory" );
			}
			
			Wallet.FireLoadingDoneEvent();
		}
		
		public bool	Load()
		{
			// The flag is set before loadInternal so that its Get calls do not log the unloaded
			// error; Load therefore always returns true.
			_loaded = true;
			
			string		balance	= PlayerPrefs.GetString( "wallet_inventory" );
			ArrayList	newInventory	= MiniJsonExtensions.arrayListFromJson( balance );
			
			loadInternal( newInventory );
			
			return _loaded;
		}
		
		public	bool		Save()
		{
			if( !_loaded ) { Debug.LogError( "Can't Save non initialized Wallet" ); return false; }
			
			// Writes every entry in list order, zero counts included, and then PlayerPrefs.Save
			// flushes to disk.
			ArrayList	newInventory	= new ArrayList();
			
			foreach( InventoryItem item in _items )
			{
				newInventory.Add( item.id );
				newInventory.Add( item.count );
			}
			
			string		newInventoryJSON	= MiniJSON.jsonEncode( newInventory );
			
			PlayerPrefs.SetString( "wallet_inventory", newInventoryJSON );
			PlayerPrefs.Save();

			return true;
		}
		
		// ==========================================================
		// InventoryItem들을 다루기 위한 Interface
		// ==========================================================
		public	InventoryItem	Get( string id )
		{
			if( !_loaded ) { Debug.LogError( "Accessing Unloaded Wallet" ); }
				
			return	_items.Find( (item) => item.id == id );
		}
		
		public	int	GetItemCount( string id )
		{
			if( !_loaded ) { Debug.LogError( "Accessing Unloaded Wallet" ); }
			
			InventoryItem	item	= _items.Find( (iitem) => iitem.id == id );
			if( null == item )
				return 0;
			
			return	item.count;
		}
		
		public void	Gain( ShopItem newItem, string where)
		{
			if( !_loaded ) { Debug.LogError( "Accessing Unloaded Wallet" ); }

			Debug.Log( "wallet.Gain : " + newItem.id );

			InventoryItem	inventoryItem	= null;
			foreach( ShopItem.Package package in newItem.rewards )
			{
				inventoryItem	= package.GetItem();
				if( null == inventoryItem )
				{
					inventoryItem	= new InventoryItem( package.itemId );
					_items.Add( inventoryItem );
				}
				
				// An infinite package overwrites the count. A finite one adds to it unless the
				// held item is infinite, so 10 held plus a package of 5 gives 15.
				if( package.IsInfinite )
				{
					inventoryItem.count = package.count;
				}
				else
				{
					if( !inventoryItem.IsInfinite )
						inventoryItem.count += package.count;
				}
				
				Wallet.FireItemChangedEvent( inventoryItem, package.count );

				// 로그: 아이템 획득/구매
                if (where == "iap" || where == "recovery")       // 인앱결제, IAP 복구로 인한 로그
					DWATTHelper.logItemBuy(inventoryItem.id, package.count, inventoryItem.count, where);								
				else if (where != "restore")		// 사용자 복원은 로그를 남기지 않는다.
					DWATTHelper.logItemEarn(inventoryItem.id, package.count, inventoryItem.count, where);
			}
		}

		public	void			Refund( ShopItem newItem )
		{
			if( !_loaded ) { Debug.LogError( "Accessing Unloaded Wallet" ); }

			Debug.Log( "wallet.Refund : " + newItem.id );

			InventoryItem	inventoryItem	= null;
			foreach( ShopItem.Package package in newItem.rewards )
			{
				// Packages whose item is not held are skipped, and no entry is created.
				inventoryItem	= package.GetItem();
				if( null == inventoryItem )
				{
					continue;
				}
				
				// An infinite package resets the count to the catalog entry's count. A finite one
				// subtracts with a floor of 0, so 3 held minus 5 gives 0, though the event still
				// reports -5.
				if( package.IsInfinite )
				{
					// 무제한 상품의 경우일때... 해당 아이템을 기본으로 구비해서, 리필하고 최대수량으로 설정함.
					InventoryItem	basicInventoryItem	= _cntx.GetInventoryItemByID( package.itemId );
					if( null != basicInventoryItem )
						inventoryItem.count = basicInventoryItem.count;
				}
				else
				{
					if( !inventoryItem.IsInfinite )	inventoryItem.count = Mathf.Max( inventoryItem.count - package.count , 0 );
				}
				
				Wallet.FireItemChangedEvent( inventoryItem, -package.count );
			}
		}
		
		public	void			Gain( string inventoryItemId, int count, string where)
		{
			if( !_loaded ) { Debug.LogError( "Accessing Unloaded Wallet" ); }

			Debug.Log( "wallet.Gain : " + inventoryItemId + "  count:" + count );

			InventoryItem	item	= Get( inventoryItemId );
			if( null == item )
			{
				item	= new InventoryItem( inventoryItemId );
				_items.Add( item );
			}
			
			// Infinite items keep their count, but the event still fires with the requested
			// amount. Here only "iap" counts as a purchase, so "recovery" is logged as an earning.
			if( !item.IsInfinite ) item.count += count;
			
			Wallet.FireItemChangedEvent( item, count );

			// 로그: 아티팩트 획득/구매
             if (where == "iap")       // 인앱결제로 인한 로그
				DWATTHelper.logItemBuy(item.id, count, item.count, where);
			else if (where != "restore")	// 사용자 복원은 로그를 남기지 않는다.
				DWATTHelper.logItemEarn(item.id, count, item.count, where);
		}

		public	bool			Use( string id, int count, string where)
		{
			if( !_loaded ) { Debug.LogError( "Accessing Unloaded Wallet" ); }

			InventoryItem	item	= Get( id );
			if( null == item )
			{
				Debug.LogError( "Wallet Error : Use of non-existing item [" + id + "]" );
				return false;
			}
			
			// A count of 0 fails before the infinite check, so an infinite item with no count
			// cannot be used.
			if( 0 == item.count )
				return false;
			
			// Infinite items succeed without changing the count, raising an event or logging.
			if( item.IsInfinite )
				return true;
			
			
			// The requested amount is not checked against the balance: using 5 of 2 leaves 0 and
			// still returns true.
			item.count -= count;
			item.count = Mathf.Max( 0, item.count ); // 0보다 작아지지 않게 한다.
			
			Wallet.FireItemChangedEvent( item, -count );

			// 로그: 아이템 사용
			Debugger.Assert( where != "iap", "WalletInstance.Use where is iap!!" );
			DWATTHelper.logItemUse(item.id, count, item.count, where);
			
			return true;
		}
		
		public	bool			hasNonConsumable
		{
			get
			{
				// True when any non-consumable entry has a positive count; it reads _items
				// directly and logs nothing when the wallet is unloaded.
				foreach( InventoryItem item in _items )
				{
					if( ! item.consumable && item.count > 0 )
						return true;
				}
				
				return false;
			}
		}

		public	void			MigrationFromBalanceToInventory( string inventoryItemId )
		{
			InventoryItem	item	= Get( inventoryItemId );
			
			Debugger.Assert( null != item, "MigrationFromBalanceToInventory : you must prepare Inventory Item at Context _ Id : " + inventoryItemId );
			// Migration runs only while the item's count is 0, which keeps a second call from
			// adding the old balance twice.
			if ( item.count != 0 )
			{
				Debugger.Log( "MigrationFromBalanceToInventory : inventoryItemId Already exist _ now count is : " + item.count );
				return;
			}

			Debugger.Assert( true == item.consumable, "MigrationFromBalaceToInventory : plz set GameMoney's consumable to true " );
			// PlayerPrefs.GetInt yields 0 when the key is missing; nothing is saved or reported
			// here, so a later Save persists the result.
			item.count	+= PlayerPrefs.GetInt( "wallet_balance" );
		}

	}

}
