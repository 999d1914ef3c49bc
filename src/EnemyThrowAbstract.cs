/*
 * Frame-stepped throwing attack. On each cycle, it hides every candidate object and randomly picks
 * as many as there are launch ports. It then freezes the picked objects and slides each from where
 * it was to its port over one second, and throws one per second at the player with an impulse.
 * Execute returns true after the last throw and resets to the start. LaunchTargetData wraps one
 * throwable Rigidbody and the renderer and collider found on its first child. Exit releases and
 * hides every object.
 */
namespace ZaldaLia
{
	using UnityEngine;
	using System.Collections.Generic;

	[System.Serializable]
	public class LaunchTargetData
	{
		public Rigidbody m_Rb;
		private MeshRenderer m_MeshRenderer;
		private Collider m_Collider;

		/// <summary>
		/// Must run before SetMeshRendererAndCollider, because the renderer and collider are looked
		/// up only here. It requires the Rigidbody's transform to have at least one child.
		/// </summary>
		public void Init()
		{
			m_MeshRenderer = m_Rb.transform.GetChild(0).GetComponent<MeshRenderer>();
			m_Collider = m_Rb.transform.GetChild(0).GetComponent<Collider>();
		}

		public void SetKinematic(bool b) => m_Rb.isKinematic = b;

		public void SetMeshRendererAndCollider(bool b)
		{
			m_MeshRenderer.enabled = b;
			m_Collider.enabled = b;
		}

		public Vector3 GetPos() => m_Rb.position;

		/// <summary>
		/// The time argument is clamped by Vector3.Lerp to 0–1: 0 leaves the object at its start,
		/// and 1 puts it on the port.
		/// </summary>
		public void MoveToLaunchPos(Vector3 origin, Transform target, float time) => m_Rb.position = Vector3.Lerp(origin, target.position, time);

		/// <summary>
		/// The direction is taken from the object to the player at throw time, normalized, and
		/// scaled by power. Physics is re-enabled first so that the impulse takes effect.
		/// </summary>
		public void ThrowObject(int power)
		{
			var vec = PlayerManager.instance.transform.position - m_Rb.position;

			m_Rb.isKinematic = false;
			m_Rb.AddForce(vec.normalized * power, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// 投擲アブストラクト
	/// </summary>
	public abstract class EnemyThrowAbstract
	{
		private enum State
		{
			初期化,
			対象選択,
			発射位置への移動,
			発射,
		}

		private State m_CurState;

		
		[Header("投擲対象配列")]
		[SerializeField] private LaunchTargetData[] m_DataArray;
		/// <summary>発射位置への移動線形補完時間速度</summary>
		const float m_Speed = 1f;

		[Header("発射配列")]
		[SerializeField] private Launch[] m_LaunchArray;
		/// <summary>現在選択されている発射物オブジェクトリストのインデックス</summary>
		private int m_Index;
		/// <summary>発射位置への移動用線形補間用経過時間カウンタ</summary>
		private float m_TimeForLerp;
		/// <summary>発射間隔タイムカウンタ</summary>
		private float m_TimeForThrow;
		/// <summary>初速度力量</summary>
		const int m_Power = 50;

		/// <summary>
		/// Binds one launch port to the object currently registered on it. Register must be called
		/// before Prepare or Execute.
		/// </summary>
		public class Launch
		{
			private Transform m_LaunchPort;
			private LaunchTargetData m_Data;
			private Vector3 m_OriginalPos;

			public Launch(Transform launchPort)
			{
				m_LaunchPort = launchPort;
			}

			/// <summary>
			/// The object is made kinematic before its start position is recorded, so it stays put
			/// between frames while being lerped.
			/// </summary>
			public void Register(LaunchTargetData data)
			{
				m_Data = data;
				m_Data.SetKinematic(true);

				m_OriginalPos = m_Data.GetPos();
			}

			public void Prepare(float time)
			{
				m_Data.MoveToLaunchPos(m_OriginalPos, m_LaunchPort, time);
				m_Data.SetMeshRendererAndCollider(true);
			}

			public void Execute() => m_Data.ThrowObject(m_Power);
		}


		/// <summary>
		/// One launch slot is created per port, so the number of ports sets how many objects are
		/// thrown each cycle.
		/// </summary>
		public EnemyThrowAbstract(LaunchTargetData[] dataArray, Transform[] launchPortArray)
		{
			m_DataArray = dataArray;
			m_LaunchArray = new Launch[launchPortArray.Length];
			for(int i = 0; i < m_LaunchArray.Length; i++)
			{
				m_LaunchArray[i] = new Launch(launchPortArray[i]);
			}
		}

		/// <summary>
		/// 実行関数
		/// </summary>
		/// <returns>実行完了時にtrueを返す</returns>
		public bool Execute()
		{
			switch (m_CurState)
			{
				case State.初期化:
					Init();
					break;

				case State.対象選択:
					Select();
					break;

				case State.発射位置への移動:
					MoveToLaunchPort();
					break;

				case State.発射:
					// 投擲実行
					return Throw();
			}
			return false;
		}

		private void Init()
		{
			// インデックス初期化
			m_Index = 0;

			// 線形補間用のTimeを初期化
			m_TimeForLerp = 0f;

			// 投擲間隔タイムカウンタを初期化
			m_TimeForThrow = 0f;

			m_CurState = State.対象選択;
		}

		/// <summary>
		/// All candidates are hidden first. The chosen ones reappear when Prepare turns their
		/// renderer and collider back on.
		/// </summary>
		private void Select()
		{
			// 発射対象のオブジェクトを選択
			var indexList = SelectThrowObjectListIndex();

			// DataArrayの初期化
			for (int i = 0; i < m_DataArray.Length; i++)
			{
				m_DataArray[i].SetMeshRendererAndCollider(false);
			}

			// 選択したインデックスの数値を対象とする
			for (int i = 0; i < m_LaunchArray.Length; i++)
			{
				// This needs at least as many data entries as launch ports, because indexList has
				// only one entry per data object.
				var index = indexList[i];
				m_LaunchArray[i].Register(m_DataArray[index]);
			}

			m_CurState = State.発射位置への移動;
		}

		/// <summary>
		/// Removal is at random positions and keeps the list order. For example, with 5 objects and
		/// 3 ports, starting from [0,1,2,3,4], two random entries are removed, which might leave
		/// [0,2,4].
		/// </summary>
		private List<int> SelectThrowObjectListIndex()
		{
			var indexList = new List<int>();

			// まず全てのインデックスを格納する
			for (int i = 0; i < m_DataArray.Length; i++) indexList.Add(i);

			// 発射数まで減らす
			while (indexList.Count > m_LaunchArray.Length)
			{
				// 対象data内からランダムでインデックスを抽出
				var index = Random.Range(0, indexList.Count);
				// Removes by value. This is equivalent to removing at that position here, because
				// every value appears only once.
				indexList.Remove(indexList[index]);
			}

			// 結果を返す
			return indexList;
		}

		private void MoveToLaunchPort()
		{
			// 線形補間タイムを進める
			m_TimeForLerp += Time.deltaTime * m_Speed;

			for (int i = 0; i < m_LaunchArray.Length; i++)
			{
				m_LaunchArray[i].Prepare(m_TimeForLerp);
			}

			// With m_Speed at 1, the counter reaches 1 after about one second, when each object
			// sits on its port.
			if (m_TimeForLerp >= m_Speed)
			{
				m_CurState = State.発射;
			}
		}

		/// <summary>
		/// 投擲
		/// </summary>
		/// <returns>投擲完了時trueを返す</returns>
		private bool Throw()
		{
			// One object is thrown each second, in port order; three ports take about three
			// seconds.
			m_TimeForThrow += Time.deltaTime;

			// 一定時間経過したら
			if (m_TimeForThrow >= 1f)
			{
				// 発射対象にしているオブジェクトを発射し
				m_LaunchArray[m_Index].Execute();

				// インデックスをインクリメント
				m_Index++;

				// 発射タイムを初期化
				m_TimeForThrow = 0f;

				// インデックスがリストの数を上回ったら
				if(m_Index > m_LaunchArray.Length - 1)
				{
					m_CurState = State.初期化;
					// Returning true here lets the caller know the attack is over, and the next
					// Execute starts a new cycle with fresh picks.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Every candidate is returned to normal physics and hidden, whether or not it was thrown.
		/// </summary>
		public void Exit()
		{
			for(int i = 0; i < m_DataArray.Length; i++)
			{
				m_DataArray[i].SetKinematic(false);
				m_DataArray[i].SetMeshRendererAndCollider(false);
			}
		}
	}

	/// <summary>
	/// 個別派生クラス
	/// </summary>
	public class EnemyThrowDerive : EnemyThrowAbstract
	{
		public EnemyThrowDerive(LaunchTargetData[] dataArray, Transform[] launchPortArray) : base(dataArray, launchPortArray)
		{
		}
	}
}
