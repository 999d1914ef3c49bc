/*
 * Wraps the UI of one storage slot: the Image on the given transform, the text on child 0 and the
 * slider on child 1, so the prefab needs that child order. Update chooses the display by item
 * type. A gun shows current over maximum ammo; melee weapons and armour show durability on the
 * slider with no text; other items show their count. An empty slot shows the empty sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
	/// <summary>
	/// 保管スロット.
	/// </summary>
	public class StorageSlot
	{
		private Image m_Image;
		private TextMeshProUGUI m_Text;
		private Slider m_Slider;


		public StorageSlot( Transform imageObj )
		{
			m_Image = imageObj.GetComponent<Image>();
			m_Text = imageObj.GetChild( 0 ).GetComponent<TextMeshProUGUI>();
			m_Slider = imageObj.GetChild( 1 ).GetComponent<Slider>();
		}

		public void Update( ItemVariableData itemData )
		{
			ItemName itemName = itemData.m_ItemName;

			if( itemName != ItemName.未登録 )
			{
				// The icon array is indexed by the ItemName enum value.
				m_Image.sprite = SpriteContainer.instance.m_ItemIcons[ ( int )itemName ];

				ItemType itemType = ItemInformation.GetItemType( itemName );

				if( itemType == ItemType.武器 )
				{
					WeaponType weaponType = ItemInformation.GetWeaponType( itemName );

					if( weaponType == WeaponType.銃 )
					{
						GunItemVariableData gunItemData = ( GunItemVariableData )itemData;

						// The maximum ammo depends on the gun's capacity level, so each upgrade
						// raises the shown denominator.
						int max_cap = ItemInformation.GetGunParameter( gunItemData.m_ItemName, ItemInformation.GunParameterName.最大装弾数, gunItemData.m_CapLv );

						m_Text.text = string.Format( "{0}/{1}", gunItemData.m_CurCap, max_cap );
						// The slider is zeroed for items that have no durability.
						m_Slider.value = 0;
					}
					else if( weaponType == WeaponType.近接 )
					{
						ConsumableItemVariableData consumableItemData = ( ConsumableItemVariableData )itemData;

						m_Text.text = null;
						m_Slider.value = consumableItemData.m_DurabilityValue;
					}
					else
					{
						m_Text.text = string.Format( "{0}", itemData.m_Number );
						m_Slider.value = 0;
					}
				}
				else if( itemType == ItemType.防具 )
				{
					ConsumableItemVariableData consumableItemData = ( ConsumableItemVariableData )itemData;

					m_Text.text = null;
					m_Slider.value = consumableItemData.m_DurabilityValue;
				}
				else
				{
					m_Text.text = string.Format( "{0}", itemData.m_Number );
					m_Slider.value = 0;
				}
			}
			else
			{
				// Clears the leftovers of the item that was previously shown.
				m_Image.sprite = SpriteContainer.instance.m_Empty;

				m_Text.text = null;
				m_Slider.value = 0;
			}
		}
	}
}
