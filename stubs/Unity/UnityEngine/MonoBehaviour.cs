// Stand-in for UnityEngine.MonoBehaviour (Unity engine): base of every script; the engine sends it
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy and runs its invokes and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnabled;   // OnEnable sent and no OnDisable since

        // ---- invokes (by method name, on Time.time) ----

        public void Invoke(string methodName, float time)
        {
            Scheduler.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scheduler.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Scheduler.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Scheduler.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Scheduler.IsInvoking(this, methodName);
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Scheduler.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Scheduler.StopAll(this);
        }
    }
}
