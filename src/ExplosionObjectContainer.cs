/*
 * Scene registry of ExplosionObjects, exposed through a static instance. Start makes sure the
 * current scene has saved flag data, creating a new Data2D sized to the object count when the data
 * is missing or empty, and then calls Init on each object with its array index. The two Execute
 * overloads explode every object hit by a ray or within range of a position.
 */
namespace ZaldaLia
{
    public class ExplosionObjectContainer : UnityEngine.MonoBehaviour
    {
        public static ExplosionObjectContainer instance;

        public ExplosionObject[] m_ExplosionObjArray;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            if (m_ExplosionObjArray.Length == 0)
            {
                return;
            }

            int curScene = (int)GManager.instance.m_GameData.m_CurScene;

            if (!Check(curScene))
            {
                // Existing data is kept as is, so bits already set stay set; reordering or
                // inserting objects in the array shifts which bit each one reads.
                GManager.instance.m_GameData.m_ExplosionObjsFlagArray[curScene] = new GameData.Data2D(m_ExplosionObjArray.Length);
            }

            for (int a = 0; a < m_ExplosionObjArray.Length; a++)
            {
                m_ExplosionObjArray[a].Init(a);
            }
        }

        private bool Check(int sceneIndex)
        {
            if (GManager.instance.m_GameData.m_ExplosionObjsFlagArray[sceneIndex] == null)
            {
                return false;
            }

            if (GManager.instance.m_GameData.m_ExplosionObjsFlagArray[sceneIndex].m_DataArray == null)
            {
                return false;
            }

            if (GManager.instance.m_GameData.m_ExplosionObjsFlagArray[sceneIndex].m_DataArray.Length == 0)
            {
                return false;
            }

            return true;
        }

        public void Execute(UnityEngine.RaycastHit hit)
        {
            for (int a = 0; a < m_ExplosionObjArray.Length; a++)
            {
                // Does not stop at the first match; every object passing Check explodes.
                if (m_ExplosionObjArray[a].Check(hit))
                {
                    m_ExplosionObjArray[a].Execute();
                }
            }
        }

        public void Execute(UnityEngine.Vector3 pos)
        {
            for (int a = 0; a < m_ExplosionObjArray.Length; a++)
            {
                if (m_ExplosionObjArray[a].Check(pos))
                {
                    m_ExplosionObjArray[a].Execute();
                }
            }
        }
    }
}
