/*
 * Decides whether one placed enemy may appear in the current scene and then hands its spawn data
 * to a pooled enemy controller once the player comes close enough. InitialActivate reads the saved
 * per-scene destroy bits and two optional flags, and an outside initializer uses that result to
 * either keep the component disabled or start ActivateCoroutine. Awake starts Wait, which disables
 * the component, and ActivateCoroutine re-enables it once PlayerManager.m_GroundPos is set. After
 * that, Update polls the distance and calls the SetEnemy override. The spawned enemy keeps reading
 * HP, state, weapon and patrol data back from this component.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 敵アクティベーター親
	/// </summary>
	public class EnemyActivatorBase : MonoBehaviour
	{
		/// <summary>敵キャラクターID(bit用)</summary>
		[Header("敵キャラクターID")]
		public int m_EnemyId;

		/// <summary>
		/// 出現させる敵のタイプ
		/// </summary>
		[Header("出現させる敵タイプ")]
		public EnemyName m_EnemyName;

		/// <summary>現在のHP（一度でも敵が出現した場合はここにデータが格納される）</summary>
		[Header("現在のHP")]
		public int m_CurHp;

		/// <summary>初期ステート</summary>
		[Header("初期ステート")]
		public EnemyControllerDerive_Normal.State m_InitialState;

		/// <summary>出現フラグ（なし場合は無条件で出現）</summary>
		[Header("出現フラグ")]
		public Flag m_ActivateFlag;
		/// <summary>消失フラグ（なしの場合は無条件で出現）</summary>
		[Header("消失フラグ")]
		public Flag m_InactivateFlag;


		/// <summary>
		/// アクティベーターの有効フラグを取得
		/// </summary>
		public bool InitialActivate()
		{
			// 死亡済みなら出現不可
			if (DeadCheck()) return false;

			// 消失フラグ
			if ((m_InactivateFlag != Flag.なし) && BitCalculator.FlagCheck(m_InactivateFlag)) return false;

			// 出現フラグ
			if ((m_ActivateFlag != Flag.なし) && !BitCalculator.FlagCheck(m_ActivateFlag)) return false;

			// All three checks passed: the enemy is not recorded as destroyed, no set flag hides
			// it, and any required flag is set.
			return true;
		}

		/// <summary>
		/// 死亡済みかどうかをチェック
		/// </summary>
		private bool DeadCheck()
		{
			// The scene is chosen from the current scene enum. The enemy id is then split by
			// BitCalculator into an array slot and a bit within that slot of the scene's destroy
			// data.
			var sceneIndex = (int)GManager.instance.m_GameData.m_CurScene;
			var index = BitCalculator.GetIndex(m_EnemyId);
			var bit = BitCalculator.GetBit(m_EnemyId);

			// 対象IDのビット列で状態を確認する
			return BitCalculator.Check(GManager.instance.m_GameData.m_EnemyDestroy[sceneIndex].m_DataArray[index], bit);
		}
		
		/// <summary>
		/// Awake only keeps the component disabled until the player is ready. It never re-enables
		/// it; that is left to ActivateCoroutine.
		/// </summary>
		public virtual void Awake() => StartCoroutine(Wait());

		private System.Collections.IEnumerator Wait()
		{
			enabled = false;

			// PlayerManeger.instanceの初期化待ち
			while(PlayerManager.m_GroundPos == default)
			{
				yield return null;
			}
		}

		public System.Collections.IEnumerator ActivateCoroutine()
		{
			// PlayerManeger.instanceの初期化待ち
			while (PlayerManager.m_GroundPos == default)
			{
				yield return null;
			}

			enabled = true;
		}

		public virtual void Update()
		{
			if (CheckDistance())
			{
				SetEnemy();
			}
		}

		private bool CheckDistance()
		{
			// The comparison uses squared distance, so 40000 means the spawn happens when the
			// player's ground position is within 200 units of this object.
			if (Vector3.SqrMagnitude(PlayerManager.m_GroundPos - transform.position) < 40000f)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Subclasses fetch a controller from EnemyPoolSystem here. The base does nothing, so
		/// Update keeps polling every frame.
		/// </summary>
		public virtual void SetEnemy(){}

		/// <summary>
		/// リアルタイム死亡チェック
		/// </summary>
		public bool RealTimeDeadCheck()
		{
			// Zero or negative HP counts as dead, so overkill damage that drives HP below zero is
			// still a death.
			if (m_CurHp <= 0) return true;

			return false;
		}

		/// <summary>
		/// 生き返らせる
		/// </summary>
		public void Restart()
		{
			this.enabled = true;
		}

		/// <summary>HP初期化</summary>
		public void InitHP()
		{
			// The HP is filled only when it is exactly 0, so a value already stored from an
			// earlier spawn carries over. A negative value is kept as well; for example, -5 stays
			// -5 and RealTimeDeadCheck still reports death.
			if (m_CurHp == 0)
			{
				m_CurHp = EnemyBaseData.GetInitialHP(m_EnemyName);
			}
		}

		public EnemyControllerDerive_Normal.State GetInitialState()
		{
			return m_InitialState;
		}

		/// <summary>武器名を取得</summary>
		public virtual EnemyWeaponName GetWeaponName()
		{
			return EnemyWeaponName.弱拳;
		}

		/// <summary>巡回先配列（null・要素数0の場合は待機状態となる）を取得</summary>
		public virtual Transform[] GetPatrolPosArray()
		{
			return null;
		}

		/// <summary>ランダム巡回するかどうか</summary>
		public virtual bool GetRandomPatrol()
		{
			return false;
		}

		/// <summary>ダメージを受ける</summary>
		public void Damage(int damage)
		{
			// Nothing clamps the subtraction, so HP can go below zero.
			m_CurHp -= damage;
		}

		/// <summary>指定したHPになっているかどうか</summary>
		public bool CheckHP(int targetHP)
		{
			// True once HP is at or below the given value; for example, HP 30 with a target of 50
			// returns true.
			return m_CurHp <= targetHP;
		}

		/// <summary>
		/// 周囲を見る範囲外になって見回りを続けるか（４箇所巡回するなど）、
		/// 見る範囲外になって初期地点へ戻ったら待機状態に戻るか
		/// </summary>
		[Header("見失う・帰還の有効化")]
		public bool m_MissOrReturnON = true;

		/// <summary>
		/// 初期ポジションを取得（巡回地点が指定されていたらここで返す）
		/// </summary>
		public virtual Transform GetInitPosTransform()
		{
			return this.transform;
		}
	}
}
