/*
 * Moves a given count from a storage slot into the possession slots. The per-slot maximum decides
 * the route. Items with a maximum of 1 only go into empty slots. Others first top up existing
 * possession slots with the same name, and anything left over then goes to empty slots. Units that
 * fit nowhere stay in storage, and an over-capacity message is shown.
 */
namespace ZaldaLia
{
	/// <summary>
	/// アイテムの取出アクション   ※プレイヤー所持アイテム配列の要素数以上の指定は不要
	/// </summary>
	public class TakeOutAction
	{
		public static void TakeOut( int itemSlotIndex, int number )
		{
			ItemVariableData itemData = GManager.instance.m_GameData.m_ItemsInStorage[ itemSlotIndex ];

			// The per-slot maximum for this item sets both the stack limit and the route.
			int maxNumOfStorage = ItemInformation.GetMaxNumOfStorage( itemData.m_ItemName );

			// maxNumOfStorageが1の場合、空きスロットに取り出す
			if( maxNumOfStorage == 1 )
			{
				// With a maximum of 1, each empty slot receives one unit until the count runs out.
				TakeOutToEmptySlot( itemData, number, maxNumOfStorage, out int surplus );  // 取り出そうとした残り
				return;  // return。以降は処理しない
			}

			// maxNumOfStorageが1以外の場合、同じ種別の所持アイテムのスロットがあれば、そのスロットに加える
			// 既存アイテムの数に加算するので、取り出せるのは「maxNumOfStorage(最大所持数) - その時点の所持数」

			if( !TakeOutToSameItemSlot( itemData, number, maxNumOfStorage, out int surplus2 ) )
			{
				// どの時点で加えられず処理が終わるかは不定だが、例え処理の途中だとしても、ここではどうでもいい
				// 既に指定数分が加え終わっている可能性があり、加え切れなかった余剰分が残っている可能性もある。そういった事は気にしない

				TakeOutToEmptySlot( itemData, surplus2, maxNumOfStorage, out int surplus );  // 取り出そうとした残り
			}
		}

		/// <summary>
		/// Tops up every matching slot in order and returns true once nothing remains. For example,
		/// with max 10, a slot holding 7 and 5 requested, 3 are added and 2 remain. It returns
		/// false when no matching slot exists or not everything fit.
		/// </summary>
		private static bool TakeOutToSameItemSlot( ItemVariableData itemData, int number, int max, out int surplus )
		{
			surplus = number;  // 便宜上、初期値はnumberからのスタートとしておくが、処理が正常に行われれば数値が変化する

			for( int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++ )
			{
				if( GManager.instance.m_GameData.m_ItemsInPossession[ i ].m_ItemName == itemData.m_ItemName )
				{
					// The remaining amount is added to this slot's current number to test whether
					// it fits.
					int currentlyNum = GManager.instance.m_GameData.m_ItemsInPossession[ i ].m_Number + surplus;

					if( max >= currentlyNum )
					{
						if( itemData.Consume( surplus ) ) itemData.Init();

						GManager.instance.m_GameData.m_ItemsInPossession[ i ].Get( surplus );

						surplus = 0;
					}
					else
					{
						// Fills the slot exactly to max; with 7 held and max 10, diff is 3.
						int diff = max - GManager.instance.m_GameData.m_ItemsInPossession[ i ].m_Number;

						if( itemData.Consume( diff ) ) itemData.Init();

						GManager.instance.m_GameData.m_ItemsInPossession[ i ].Get( diff );

						surplus = surplus - diff;
					}

					// Keeps searching for further matching slots while units remain.
					if( surplus == 0 ) return true;
				}
			}

			return false;
		}

		private static void TakeOutToEmptySlot( ItemVariableData itemData, int number, int max, out int surplus )
		{
			surplus = number;  // 便宜上、初期値はnumberからのスタートとしておくが、処理が正常に行われれば数値が変化する

			ItemType itemType = ItemInformation.GetItemType( itemData.m_ItemName );

			WeaponType weaponType = ItemInformation.GetWeaponType( itemData.m_ItemName );

			// Only the first m_AvailableItemSlotNum possession slots are filled.
			for( int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++ )
			{
				if( GManager.instance.m_GameData.m_ItemsInPossession[ i ].m_ItemName == ItemName.未登録 )
				{
					// If the rest fits in one slot, a single entry is made, copying gun or
					// durability data for those item types.
					if( max >= surplus )
					{
						if( itemType == ItemType.武器 )
						{
							if( weaponType == WeaponType.銃 ) GManager.instance.m_GameData.m_ItemsInPossession[ i ] = new GunItemVariableData( ( GunItemVariableData )itemData, surplus );
							else if( weaponType == WeaponType.近接 ) GManager.instance.m_GameData.m_ItemsInPossession[ i ] = new ConsumableItemVariableData( ( ConsumableItemVariableData )itemData, surplus );
							else GManager.instance.m_GameData.m_ItemsInPossession[ i ] = new ItemVariableData( itemData.m_ItemName, surplus );
						}
						else if( itemType == ItemType.防具 ) GManager.instance.m_GameData.m_ItemsInPossession[ i ] = new ConsumableItemVariableData( ( ConsumableItemVariableData )itemData, surplus );
						else GManager.instance.m_GameData.m_ItemsInPossession[ i ] = new ItemVariableData( itemData.m_ItemName, surplus );

						if( itemData.Consume( surplus ) ) itemData.Init();

						surplus = 0;
					}
					else
					{
						// When the rest exceeds max, a plain full slot is made and the loop moves
						// on. With max 10 and 25 to take, slots get 10, 10 and 5.
						GManager.instance.m_GameData.m_ItemsInPossession[ i ] = new ItemVariableData( itemData.m_ItemName, max );

						if( itemData.Consume( max ) ) itemData.Init();

						surplus = surplus - max;
					}

					if( surplus == 0 ) break;
				}
			}

			// Only consumed units left storage; the rest stays in its storage slot.
			if( surplus > 0 )
			{
				GameMessageManager.instance.Display( GameMessage.所持数オーバー, true );
			}
		}
	}
}
