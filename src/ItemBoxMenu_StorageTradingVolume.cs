/*
 * Drives the quantity picker used when moving an item from the player's possession slots into
 * storage. Open switches the item box controller to the storage quantity state, resets the shared
 * ItemBoxTradeHelper count to 1 and opens the submenu. Update then sends mouse and keyboard
 * presses through Event and gamepad actions through five callbacks; both adjust the helper count,
 * capped at the selected possession slot's m_Number. Confirming runs Storage, which first detaches
 * equipment and shortcut references to the slot, then moves the items with StorageAction.Storage
 * and closes. Close returns to possession slot selection and redraws both slot lists. The slot is
 * always read from ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index.
 */
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// アイテムボックスメニュー内の、保管時の数量指定項目.
	/// </summary>
	[System.Serializable]
	public class ItemBoxMenu_StorageTradingVolume
	{
		/// <summary>
		/// Overwritten by each Awake call, so it refers to whichever object ran Awake most
		/// recently.
		/// </summary>
		public static ItemBoxMenu_StorageTradingVolume instance;	// 全機能中での唯一の存在であることを保証する為、staticで外部から参照する

		[Header("保管数量画面")]
		[SerializeField]
		private GameObject m_Menu;

		[Header("選択対象の親オブジェクト")]
		[SerializeField]
		private Transform m_SelectTargetParent;

		[Header("交換補助")]
		[SerializeField]
		private ItemBoxTradeHelper m_Helper;


		// 何らかの値を初期化
		public void Awake()
		{
			instance = this;

			// Hidden at start so the screen only appears through Open.
			if( m_Menu.activeSelf )
			{
				m_Menu.SetActive( false );
			}
		}

		public void OnEnable()
		{
			if( m_Menu.activeSelf ) m_Menu.SetActive( false );
		}

		// Update is called once per frame
		public void Update()
		{
			// Mouse and keyboard selections arrive in Event as the pressed position under
			// m_SelectTargetParent.
			UiMouseAndKeyboardController.UiEvent( m_SelectTargetParent, Event );

			// Callback order is +10, −10, −1, +1, confirm. Increases are capped at the count held
			// in the selected possession slot, so the player can never pick more than they carry.
			UiGamePadController.UiEvent
			(
				() => { m_Helper.Increase( 10, GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_Number ); },
				() => { m_Helper.Decrease( 10 ); },
				() => { m_Helper.Decrease(  1 ); },
				() => { m_Helper.Increase(  1, GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_Number ); },
				() => { Storage(); }
				);

			// Cancel leaves without storing anything; the chosen count is discarded.
			if( InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame() )
			{
				Close();
			}
		}

		public void OnDisable()
		{
			if( m_Menu.activeSelf ) m_Menu.SetActive( false );
		}

		public void Open()
		{
			ItemBoxMenuController.instance.ChangeState( ItemBoxMenuController.State.保管数量選択 );

			OperationGuideManager.instance.Display( OperationGuide.アイテムボックス画面_数量選択 );

			// Resets the count to 1 on every open, so the previous trade's count does not carry
			// over.
			m_Helper.Initialize();

			ItemBoxMenuController.instance.StartCoroutine( SubMenuController.Open( m_Menu ) );
		}

		private void Close()
		{
			// Hands input back to possession slot selection.
			ItemBoxMenuController.instance.ChangeState( ItemBoxMenuController.State.所持スロット選択 );

			ItemBoxMenuController.instance.StartCoroutine( SubMenuController.Close( m_Menu ) );

			// Both lists are redrawn because a store changes both the possession and the storage
			// arrays.
			ItemBoxMenu_SelectFromPossessionSlot.instance.Display();
			ItemBoxMenu_SelectFromStorageSlot.instance.Display();
		}

		// 選択時のイベント
		// index : 押下された位置
		private void Event( int index )
		{
			// Position map: 0 is −10, 1 is −1, 2 confirms, 3 is +1, 4 is +10. Other values do
			// nothing. Confirm plays its sound inside Storage.
			if( index == 0 )
			{
				SoundManager.instance.PlaySE( SE.決定 );
				m_Helper.Decrease( 10 );
			}
			else if( index == 1 )
			{
				SoundManager.instance.PlaySE( SE.決定 );
				m_Helper.Decrease(  1 );
			}
			else if( index == 2 )
			{
				Storage();
			}
			else if( index == 3 )
			{
				SoundManager.instance.PlaySE( SE.決定 );
				m_Helper.Increase(  1, GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_Number );
			}
			else if( index == 4 )
			{
				SoundManager.instance.PlaySE( SE.決定 );
				m_Helper.Increase( 10, GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_Number );
			}
		}

		private void Storage()
		{
			// 保管するもの次第で、諸々の処理
			{
				// The item type decides which equipped references must be let go before the items
				// leave the slot.
				ItemType itemType = ItemInformation.GetItemType( GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_ItemName );

				if( itemType == ItemType.武器 )
				{
					// Compares the slot's object with the current weapon object, so only the exact
					// slot in use counts, not another slot with the same item.
					if( GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ] == GManager.instance.m_GameData.m_CurWeapon )
					{
						// The hold is released even when only part of the stack is stored.
						PlayerWeaponManager.instance.ForcedReleaseHold();

						// The weapon only changes when the whole slot is stored, for example count
						// 5 of 5. Storing 3 of 5 leaves it equipped.
						if( CheckStoreAllOfTargetSlot() )
						{
							// If no other possession slot has the same item, the weapon is
							// unequipped and its shortcut is removed. Otherwise that other slot
							// becomes the current weapon and its shortcut entry is pointed at it.
							if( !CheckOtherSlot( GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ], out int index ) )
							{
								PlayerWeaponManager.instance.Unequip();

								ShortcutKeyRegistration.Unregister( ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index );
							}

							else
							{
								GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ItemsInPossession[ index ];

								ShortcutUpdate( index );
							}
						}
					}
					else
					{
						// A weapon that is not current has its shortcut unregistered whatever the
						// count.
						ShortcutKeyRegistration.Unregister( ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index );
					}
				}
				else if( itemType == ItemType.防具 )
				{
					// A worn armour piece in protector slot 1 is cleared as soon as any amount of
					// it is stored.
					if( GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ] == GManager.instance.m_GameData.m_CurProtector1 )
					{
						GManager.instance.m_GameData.m_CurProtector1 = null;
					}
				}
				else
				{
					// The second protector slot is cleared only when the stored gas mask is the
					// one worn.
					if( itemType == ItemType.ガスマスク && GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_ItemName == ItemName.ガスマスク
						&& GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ] == GManager.instance.m_GameData.m_CurProtector2 )
					{
						GManager.instance.m_GameData.m_CurProtector2 = null;
					}
				}
			}

			SoundManager.instance.PlaySE( SE.決定 );

			// Runs after the equipment fix-ups; the index still points at the same possession
			// slot.
			StorageAction.Storage( ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index, m_Helper.Number );

			Close();
		}

		private bool CheckStoreAllOfTargetSlot()
		{
			// With 5 in the slot, a count of 5 returns true and a count of 3 returns false.
			if( m_Helper.Number < GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ].m_Number ) return false;

			return true;
		}

		// 対象外を検索し、存在すれば、そのindexを返す
		// index : 見つかった場合の、対象のindex
		private bool CheckOtherSlot( ItemVariableData target, out int index )
		{
			// Linear search that skips the selected slot. The first slot with a matching item name
			// wins; index is −1 when nothing matches.
			for( int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++ )
			{
				if( i == ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ) continue;

				if( GManager.instance.m_GameData.m_ItemsInPossession[ i ].m_ItemName == target.m_ItemName )
				{
					index = i;

					return true;
				}
			}

			index = -1;

			return false;
		}

		private void ShortcutUpdate( int index )
		{
			// Only the first shortcut entry that refers to the selected slot's object is moved to
			// the slot at index.
			for( int i = 0; i < GManager.instance.m_GameData.m_ShortcutKey.Length; i++ )
			{
				if( GManager.instance.m_GameData.m_ShortcutKey[ i ] == GManager.instance.m_GameData.m_ItemsInPossession[ ItemBoxMenu_SelectFromPossessionSlot.instance.m_Index ] )
				{
					GManager.instance.m_GameData.m_ShortcutKey[ i ] = GManager.instance.m_GameData.m_ItemsInPossession[ index ];

					break;
				}
			}
		}
	}
}
