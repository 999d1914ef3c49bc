/*
 * Moves items from a possession slot into storage. Storage dispatches on item type. Guns, melee
 * weapons and armour always go into the first empty storage slot, copying their per-item data
 * through the matching overload. Every other item is first added to the first storage slot with
 * the same name, and only goes to a new empty slot if none exists. In every path the source is
 * reduced with Consume and reset with Init when Consume returns true. If no storage slot
 * qualifies, nothing is written or consumed.
 */
namespace ZaldaLia
{
	/// <summary>
	/// アイテムの保管アクション   ※プレイヤー所持アイテム配列の要素数以上の指定は不要
	/// </summary>
	public class StorageAction
	{
		public static void Storage( int itemSlotIndex, int number )
		{
			// 保管するもの次第で、諸々の処理
			{
				ItemVariableData itemData = GManager.instance.m_GameData.m_ItemsInPossession[ itemSlotIndex ];

				ItemName itemName = itemData.m_ItemName;

				ItemType itemType = ItemInformation.GetItemType( itemName );

				if( itemType == ItemType.武器 )
				{
					WeaponType weaponType = ItemInformation.GetWeaponType( itemName );

					if( weaponType == WeaponType.銃 )
					{
						// The cast chooses the gun overload, so capacity data is copied into the
						// new slot.
						StoreInEmptySlot( ( GunItemVariableData )itemData, number );
					}
					else if( weaponType == WeaponType.近接 )
					{
						StoreInEmptySlot( ( ConsumableItemVariableData )itemData, number );
					}
					else
					{
						// Stackable weapons are added to an existing stack first.
						if( StoreInSameItemSlot( itemData, number ) ) return;

						StoreInEmptySlot( itemData, number );
					}
				}
				else if( itemType == ItemType.防具 )
				{
					StoreInEmptySlot( ( ConsumableItemVariableData )itemData, number );
				}
				else
				{
					if( StoreInSameItemSlot( itemData, number ) ) return;

					StoreInEmptySlot( itemData, number );
				}
			}
		}

		private static bool StoreInSameItemSlot( ItemVariableData itemData, int number )
		{
			for( int i = 0; i < GManager.instance.m_GameData.m_ItemsInStorage.Length; i++ )
			{
				if( GManager.instance.m_GameData.m_ItemsInStorage[ i ].m_ItemName == itemData.m_ItemName )
				{
					// Consume runs before the storage slot's Get, and the source is reset when
					// Consume reports it is used up.
					if( itemData.Consume( number ) ) itemData.Init();

					GManager.instance.m_GameData.m_ItemsInStorage[ i ].Get( number );

					return true;
				}
			}
			return false;
		}

		private static void StoreInEmptySlot( ItemVariableData itemData, int number )
		{
			for( int i = 0; i < GManager.instance.m_GameData.m_ItemsInStorage.Length; i++ )
			{
				if( GManager.instance.m_GameData.m_ItemsInStorage[ i ].m_ItemName == ItemName.未登録 )
				{
					// A plain ItemVariableData holding only the name and the count is created.
					GManager.instance.m_GameData.m_ItemsInStorage[ i ] = new ItemVariableData( itemData.m_ItemName, number );

					// When Consume returns false, the source keeps its remaining units and is not
					// reset.
					if( itemData.Consume( number ) ) itemData.Init(); else break;  // 保管しようとしたアイテムが分割不能の場合(消費仕切れない場合)のみ、以降の処理を止める

					break;
				}
			}
		}

		private static void StoreInEmptySlot( GunItemVariableData gunItemData, int number )
		{
			for( int i = 0; i < GManager.instance.m_GameData.m_ItemsInStorage.Length; i++ )
			{
				if( GManager.instance.m_GameData.m_ItemsInStorage[ i ].m_ItemName == ItemName.未登録 )
				{
					// Gun data is copied from the possession slot into the new storage entry along
					// with the count.
					GManager.instance.m_GameData.m_ItemsInStorage[ i ] = new GunItemVariableData( gunItemData , number );

					if( gunItemData.Consume( number ) ) gunItemData.Init();
					break;
				}
			}
		}

		private static void StoreInEmptySlot( ConsumableItemVariableData consumableItemData, int number )
		{
			for( int i = 0; i < GManager.instance.m_GameData.m_ItemsInStorage.Length; i++ )
			{
				if( GManager.instance.m_GameData.m_ItemsInStorage[ i ].m_ItemName == ItemName.未登録 )
				{
					// Durability and similar data are copied along with the count.
					GManager.instance.m_GameData.m_ItemsInStorage[ i ] = new ConsumableItemVariableData( consumableItemData, number );

					if( consumableItemData.Consume( number ) ) consumableItemData.Init();
					break;
				}
			}
		}
	}
}
