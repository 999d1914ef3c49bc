/*
 * Shows the floor map screen. Enabling the component is what opens it: OnEnable sets map mode,
 * shows the menu, selects the player's floor and draws the map, the fog and the player mark.
 * Update cycles floors with up and down and disables the component on the map key or cancel.
 * OnDisable restores game mode, hides the menu and resets the floor index. Open refuses with a
 * message when the map is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
	/// <summary>
	/// マップメニューのコントローラー.
	/// </summary>
	public class MapMenuController : MonoBehaviour
	{
		public static MapMenuController instance;

		[Header("マップ画面")]
		[SerializeField]
		private GameObject m_Menu;

		[Header("データ配列")]
		[SerializeField]
		private Data[] m_DataArray;
		/// <summary>
		/// Index into m_DataArray. It is also compared with the player's stair number, so the array
		/// order has to follow that numbering.
		/// </summary>
		private int m_Index;

		[Header("マップ表示用イメージ")]
		[SerializeField]
		private Image m_MapImage;

		[Header("フォグ表示用イメージ配列")]
		public Image[] m_FogArray;

		[Header("プレイヤーマーク")]
		[SerializeField]
		private Image m_PlayerMark;

		[Header("マップが無効か?")]
		public bool m_Disabled;


		// 何らかの値を初期化
		private void Awake()
		{
			instance = this;

			m_Menu.SetActive( false );
		}

		private void OnEnable()
		{
			ModeManager.SetMode( ModeManager.Mode.マップ画面 );

			m_Menu.SetActive( true );

			m_Index = MapWarFog.instance.GetPlayerStairNumber();

			MapUpdate();
			FogUpdate();
			PlayerMarkDisplay();
		}

		private void Update()
		{
			MapChange();

			Close();
		}

		private void OnDisable()
		{
			ModeManager.SetMode( ModeManager.Mode.ゲーム );

			m_Menu.SetActive( false );

			m_Index = 0;
		}



		public void Open()
		{
			if( m_Disabled )
			{
				GameMessageManager.instance.Display( GameMessage.マップ利用不可, true );
				return;
			}

			// Setting enabled triggers OnEnable, which does the actual opening.
			this.enabled = true;
		}

		private void MapUpdate()
		{
			m_MapImage.sprite = m_DataArray[ m_Index ].m_Sprite;
		}

		private void FogUpdate()
		{
			for( int i = 0; i < m_FogArray.Length; i++ )
			{
				// Each fog image i maps to one bit of the map's flag words. A set bit means the
				// area is revealed, so that fog tile is hidden.
				int index = BitCalculator.GetIndex( i );

				int bit = BitCalculator.GetBit( i );

				if( BitCalculator.Check( GManager.instance.m_GameData.m_MapFlagArray[ ( int )m_DataArray[ m_Index ].m_Map ].m_DataArray[ index ], bit ) )
				{
					m_FogArray[ i ].enabled = false;
				}
				else
				{
					m_FogArray[ i ].enabled = true;
				}
			}
		}

		private void MapChange()
		{
			// With one map there is nothing to cycle, so input is ignored.
			if( m_DataArray.Length < 2 )
			{
				return;
			}

			if( InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame() )
			{
				// Up wraps around: with 3 maps the index goes 0, 1, 2, 0.
				if( m_Index < m_DataArray.Length - 1 ) m_Index++; else m_Index = 0;

				SoundManager.instance.PlaySE( SE.選択 );

				MapUpdate();
				FogUpdate();
				PlayerMarkDisplay();
				return;
			}

			if( InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame() )
			{
				// Down wraps the other way: from 0 to the last map.
				if( m_Index > 0 ) m_Index--; else m_Index = m_DataArray.Length - 1;

				SoundManager.instance.PlaySE( SE.選択 );

				MapUpdate();
				FogUpdate();
				PlayerMarkDisplay();
				return;
			}
		}

		private void PlayerMarkDisplay()
		{

			int playerStairIndex = MapWarFog.instance.GetPlayerStairNumber();

			// プレイヤーは開いている階に居なければマークの位置を変更する事なく、表示しない
			if( m_Index != playerStairIndex )
			{
				m_PlayerMark.enabled = false;
				return;
			}

			MapWarFog.instance.GetPlayerPosAndRot( out Vector2 pos, out float rot );

			m_PlayerMark.transform.localPosition = pos;
			m_PlayerMark.transform.rotation = Quaternion.identity;
			// The mark's rotation is (−rot + 180) degrees about Z, so rot 90 gives 90 and rot 0
			// gives 180.
			m_PlayerMark.transform.rotation *= Quaternion.Euler( 0f, 0f, ( -rot + 180f ) );

			m_PlayerMark.enabled = true;
		}

		private void Close()
		{
			// 閉じる
			if( InputManager.instance.m_InputAction.Game.OpenMapMenu.WasPressedThisFrame() ||
				InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame() )
			{
				// Disabling runs OnDisable, which closes the screen.
				this.enabled = false;
			}
		}


		[System.Serializable]
		private class Data
		{
			[Header("マップ名")]
			public Map m_Map;

			[Header("マップスプライト")]
			public Sprite m_Sprite;
		}
	}
}
