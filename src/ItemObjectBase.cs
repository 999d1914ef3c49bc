/*
 * Default pickup interface: Get fails, the name is 未登録 and the count is -1 until overridden.
 */
using UnityEngine;

namespace ZaldaLia
{
    public abstract class ItemObjectBase : MonoBehaviour
    {
        public virtual bool Get() { return false; }
        public virtual ItemName GetName() { return ItemName.未登録; }
        public virtual int GetNum() { return -1; }
    }
}
