/*
 * Shows or hides a barrier by enabling its MeshRenderer and Collider together. Both components are
 * fetched once from the given object.
 */
using UnityEngine;

namespace ZaldaLia
{
	public class EnemyBarrierDerive_Collider : EnemyBarrierAbstract
	{
        // バリアレンダラー
        private readonly MeshRenderer m_Renderer;

        // バリアコライダー
        private readonly Collider m_Collider;


        // コンストラクタ
        public EnemyBarrierDerive_Collider(GameObject barrierObj)
        {
            // バリアレンダラーを取得
            m_Renderer = barrierObj.GetComponent<MeshRenderer>();


            // バリアコライダーを取得
            m_Collider = barrierObj.GetComponent<Collider>();
        }


        // 有効無効実行
        public override void Switch(bool b)
        {
            // 既に指定の状態であるならば、処理をスキップ
            if (m_Renderer.enabled == b && m_Collider.enabled == b) return;


            // 有効無効切り替え
            m_Renderer.enabled = b;
            // If only one of the two already matched, both are still written, so they always end
            // up in the same state.
            m_Collider.enabled = b;
        }
	}
}
