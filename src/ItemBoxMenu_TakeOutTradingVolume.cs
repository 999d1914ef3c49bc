/*
 * Quantity picker for taking an item out of storage; it mirrors the storage picker, but the count
 * is capped at the selected storage slot's m_Number. Open enters the take-out quantity state and
 * resets the helper to 1. Update sends mouse and keyboard presses through Event and gamepad
 * actions through callbacks. Confirming calls TakeOutAction.TakeOut with the chosen count, then
 * Close returns to storage slot selection and redraws both slot lists. No equipment or shortcut
 * handling happens here.
 */
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// アイテムボックスメニュー内の、取出時の数量指定項目.
	/// </summary>
	[System.Serializable]
	public class ItemBoxMenu_TakeOutTradingVolume
	{
		/// <summary>
		/// Overwritten by each Awake call; the latest one is what other code reaches.
		/// </summary>
		public static ItemBoxMenu_TakeOutTradingVolume instance;	// 全機能中での唯一の存在であることを保証する為、staticで外部から参照する

		[Header("取出数量画面")]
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
			UiMouseAndKeyboardController.UiEvent( m_SelectTargetParent, Event );

			// Callback order is +10, −10, −1, +1, confirm, with increases capped by the selected
			// storage slot's count.
			UiGamePadController.UiEvent
			(
				() => { m_Helper.Increase( 10, GManager.instance.m_GameData.m_ItemsInStorage[ ItemBoxMenu_SelectFromStorageSlot.instance.m_Index ].m_Number ); },
				() => { m_Helper.Decrease( 10 ); },
				() => { m_Helper.Decrease(  1 ); },
				() => { m_Helper.Increase(  1, GManager.instance.m_GameData.m_ItemsInStorage[ ItemBoxMenu_SelectFromStorageSlot.instance.m_Index ].m_Number ); },
				() => { TakeOut(); }
				);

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
			ItemBoxMenuController.instance.ChangeState( ItemBoxMenuController.State.取出数量選択 );

			OperationGuideManager.instance.Display( OperationGuide.アイテムボックス画面_数量選択 );

			// Count restarts at 1 on every open.
			m_Helper.Initialize();

			ItemBoxMenuController.instance.StartCoroutine( SubMenuController.Open( m_Menu ) );
		}

		private void Close()
		{
			// Returns input to storage slot selection, not possession selection.
			ItemBoxMenuController.instance.ChangeState( ItemBoxMenuController.State.保管スロット選択 );

			ItemBoxMenuController.instance.StartCoroutine( SubMenuController.Close( m_Menu ) );

			ItemBoxMenu_SelectFromPossessionSlot.instance.Display();
			ItemBoxMenu_SelectFromStorageSlot.instance.Display();
		}

		// 選択時のイベント
		// index : 押下された位置
		private void Event( int index )
		{
			// Positions 0/1 lower the count by 10/1, 2 confirms, 3/4 raise it by 1/10.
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
				TakeOut();
			}
			else if( index == 3 )
			{
				SoundManager.instance.PlaySE( SE.決定 );
				m_Helper.Increase(  1, GManager.instance.m_GameData.m_ItemsInStorage[ ItemBoxMenu_SelectFromStorageSlot.instance.m_Index ].m_Number );
			}
			else if( index == 4 )
			{
				SoundManager.instance.PlaySE( SE.決定 );
				m_Helper.Increase( 10, GManager.instance.m_GameData.m_ItemsInStorage[ ItemBoxMenu_SelectFromStorageSlot.instance.m_Index ].m_Number );
			}
		}

		private void TakeOut()
		{
			SoundManager.instance.PlaySE( SE.決定 );

			// The storage slot index is read at confirm time from the storage slot selector.
			TakeOutAction.TakeOut( ItemBoxMenu_SelectFromStorageSlot.instance.m_Index, m_Helper.Number );

			Close();
		}
	}
}
