/*
 * Keeps one persistent MonoBehaviour that static callers use to host coroutines and to receive
 * Unity's pause, quit and per-frame input events. Touching any static member runs the static
 * constructor, which builds the host object and starts a real-time play counter. A pause or resume
 * is passed to a plain delegate, to a list ordered by sortingOrder, and to a second delegate that
 * hears a resume only after a long absence; a resume also restarts the counter. Quit runs its own
 * ordered list and then the pause path. A key press fires one-shot callbacks registered by id.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalbeVex
{
    namespace Private
    {
        /// <summary>
        /// Static methods reach Unity through the single instance, so those that start coroutines
        /// need it to exist; the static constructor creates it before any of them can run.
        /// </summary>
        public class AY_Helper : MonoBehaviour
        {
            /// <summary>
            /// Sorting orders for AddOnSystem.
            /// </summary>
            public enum AY_SystemState
            {
                STATE_START = 0
            }

            /// <summary>
            /// Set only by Awake, so it refers to the first AY_Helper component to wake; later
            /// components destroy themselves.
            /// </summary>
            static private AY_Helper instance;
            
            static AY_Helper()
            {
                Init();
            }

            /// <summary>
            /// Counts every call to OnPauseAction, including the one made from OnApplicationQuit;
            /// it only matters on the first call, to drop a resume that arrives before any pause.
            /// </summary>
            static  int onSystemCallTime = 0;
            static DateTime timePause;
            static DateTime timeResume;
            /// <summary>
            /// Minimum seconds between a pause and the next resume for onRealSystem to hear the
            /// resume; after a shorter absence it hears only the pause.
            /// </summary>
            const int realPauseTime = 180;//s
            
            static Action<bool> onSystem = null;

            /// <summary>
            /// Kept sorted by descending sortingOrder, so index 0 holds the highest order; null
            /// entries are removed only while a resume walks the list.
            /// </summary>
            static List<AY_HelperAction<bool>> onSystemList = new List<AY_HelperAction<bool>>();
            
            static Action<bool> onRealSystem = null;

            static int currentMaxActionId = 0;
            /// <summary>
            /// One-shot callbacks keyed by the id that AddOnAnyKey returned; Update removes each
            /// one after running it.
            /// </summary>
            static Dictionary<int, Action> onAnyKeyMap = new Dictionary<int, Action>();
            
            static List<AY_HelperAction> onQuitList = new List<AY_HelperAction>();
            static float playSeconds = 0f;
            /// <summary>
            /// When false, every tick counts toward playSeconds; when true, a tick counts only if
            /// IsViewVisible agrees.
            /// </summary>
            static bool checkViewVisible = false;
            /// <summary>
            /// Unscaled time at the start of the current one-second wait, so the exact elapsed span
            /// is added rather than a fixed 1.
            /// </summary>
            static float lastCheckTime = 0;
            static Coroutine checkPlaySecondsCoroutine;
            static void Init()
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("AY_Helper", typeof(AY_Helper));
                }
                // Unity calls Awake while the new GameObject's components are added, so instance
                // is already assigned when the coroutine is started on it.
                checkPlaySecondsCoroutine = instance.StartCoroutine(CheckPlaySeconds());
            }
            

            static public void SetCheckViewVisible(bool isCheck)
            {
                checkViewVisible = isCheck;
            }

            static bool IsViewVisible()
            {


                return true;
            }

            /// <summary>
            /// Adds real seconds in steps of about one second: each step measures Time.unscaledTime
            /// across a one-second WaitForSecondsRealtime, so a step that really lasts 1.02 s adds
            /// 1.02. With isStart false it waits one frame before zeroing the total, which is how
            /// ResetPlaySeconds restarts it. The loop stops only through StopCoroutine or when the
            /// host is destroyed.
            /// </summary>
            static IEnumerator CheckPlaySeconds(bool isStart = true)
            {
                if (!isStart)
                {
                    yield return null;
                }
                playSeconds = 0;
                while (true)
                {
                    lastCheckTime = Time.unscaledTime;
                    yield return new WaitForSecondsRealtime(1f);
                    if (!checkViewVisible || IsViewVisible())
                    {
                        playSeconds += Time.unscaledTime - lastCheckTime;
                    }
                }
            }
            static public void ResetPlaySeconds()
            {
                // Stopping the old coroutine first keeps two counters from adding to playSeconds
                // at once.
                if (checkPlaySecondsCoroutine != null)
                {
                    instance.StopCoroutine(checkPlaySecondsCoroutine);
                }
                checkPlaySecondsCoroutine = instance.StartCoroutine(CheckPlaySeconds(false));
            }
            /// <summary>
            /// Returns the seconds counted since the last start or reset; right after a reset it
            /// can still hold the old total for one frame.
            /// </summary>
            static public float GetPlaySeconds()
            {
                return playSeconds;
            }
            

            /// <summary>
            /// Null actions are ignored and duplicate names are allowed. Each add re-sorts the
            /// whole list by descending sortingOrder; List.Sort is not stable, so entries with
            /// equal orders have no guaranteed relative order.
            /// </summary>
            static public void AddOnSystem(string actionName, Action<bool> action, int sortingOrder)
            {
                if (action != null)
                {
                    onSystemList.Add(new AY_HelperAction<bool>(actionName, action, sortingOrder));
                    onSystemList.Sort((x, y) =>
                    {
                        return y.sortingOrder.CompareTo(x.sortingOrder);
                    });
                }
            }
            static public void RemoveOnSystem(string actionName)
            {
                // Only the first entry with a matching name is removed; the break is required
                // because changing the list would make the enumerator throw on its next step.
                foreach (var action in onSystemList)
                {
                    if (action.actionName == actionName)
                    {
                        onSystemList.Remove(action);
                        break;
                    }
                }
            }

            /// <summary>
            /// These delegate listeners run before the sorted list on pause and after it on resume.
            /// </summary>
            static public void AddOnSystem(Action<bool> _onSystem)
            {
                if (onSystem == null)
                {
                    onSystem = _onSystem;
                }
                else
                {
                    onSystem += _onSystem;
                }
            }
            /// <summary>
            /// Listeners here get true on every pause, but get false only when the resume comes at
            /// least realPauseTime seconds later.
            /// </summary>
            static public void AddOnRealSystem(Action<bool> _onRealSystem)
            {
                onRealSystem += _onRealSystem;
            }
            static public void RemoveOnSystem(Action<bool> _onSystem)
            {
                if (onSystem != null)
                {
                    onSystem -= _onSystem;
                }
            }

            /// <summary>
            /// Ids start at 1 and grow by one for each stored callback, so two calls return 1 and
            /// 2; ids are never reused. A null callback is not stored and yields -1.
            /// </summary>
            static public int AddOnAnyKey(Action _onAnyKey)
            {
                if (_onAnyKey != null)
                {
                    currentMaxActionId++;
                    onAnyKeyMap[currentMaxActionId] = _onAnyKey;
                    return currentMaxActionId;
                }
                return -1;
            }
            /// <summary>
            /// Unknown ids, including -1, are ignored.
            /// </summary>
            static public void RemoveOnAnyKey(int actionId)
            {
                if (onAnyKeyMap.ContainsKey(actionId))
                {
                    onAnyKeyMap.Remove(actionId);
                }
            }

            /// <summary>
            /// Same ordering rules as the named AddOnSystem: the list is kept by descending
            /// sortingOrder, and OnApplicationQuit walks it from the end.
            /// </summary>
            static public void AddOnQuit(string actionName, Action action, int sortingOrder)
            {
                if (action != null)
                {
                    onQuitList.Add(new AY_HelperAction(actionName, action, sortingOrder));
                    onQuitList.Sort((x, y) =>
                    {
                        return y.sortingOrder.CompareTo(x.sortingOrder);
                    });
                }
            }
            /// <summary>
            /// Removes only the first entry with that name; the break avoids stepping an enumerator
            /// over a list that has changed.
            /// </summary>
            static public void RemoveOnQuit(string actionName)
            {
                foreach (var action in onQuitList)
                {
                    if (action.actionName == actionName)
                    {
                        onQuitList.Remove(action);
                        break;
                    }
                }
            }


            /// <summary>
            /// Waits in unscaled real time, so Time.timeScale, even at 0, does not stretch the
            /// delay. An iterations value of zero or less repeats forever; otherwise the callback
            /// runs that many times, each after its own delay. For example, delay 2 and iterations
            /// 3 fire at about 2, 4 and 6 seconds. No handle is returned to stop it.
            /// </summary>
            static public void PerformWithDelayRealtime(float delay, Action callback, int iterations = 1)
            {
                instance.StartCoroutine(PerformWithDelayRealtimeEnumerator(delay, callback, iterations));
            }
            /// <summary>
            /// Like the realtime version but uses WaitForSeconds, which follows Time.timeScale;
            /// with timeScale 0 the callback waits until time runs again.
            /// </summary>
            static public void PerformWithDelay(float delay, Action callback, int iterations = 1)
            {
                instance.StartCoroutine(PerformWithDelayEnumerator(delay, callback, iterations));
            }
            /// <summary>
            /// A delayFrame of zero or less runs the callback inside this call, because a coroutine
            /// runs up to its first yield as soon as it is started.
            /// </summary>
            static public void PerformWithDelayFrame(int delayFrame, Action callback)
            {
                instance.StartCoroutine(PerformWithDelayFrameEnumerator(delayFrame, callback));
            }
            /// <summary>
            /// The callback runs after the current frame has been rendered.
            /// </summary>
            static public void PerformWithEndOfFrame(Action callback)
            {
                instance.StartCoroutine(PerformWithEndOfFrameEnumerator(callback));
            }
            /// <summary>
            /// Sends a GET when wwwForm is null and a form POST otherwise, then passes the finished
            /// WWW to callback, which must read any error from it.
            /// </summary>
            static public void NetworkHelper(string url, WWWForm wwwForm = null, Action<WWW> callback = null)
            {
                instance.StartCoroutine(NetworkHelperEnumetator(url, wwwForm, callback));
            }
            /// <summary>
            /// With a positive timeout the callback can receive a WWW that is still in progress, so
            /// it must check isDone.
            /// </summary>
            static public void NetworkHelper(string url, int timeout, WWWForm wwwForm, Action<WWW> callback)
            {
                instance.StartCoroutine(NetworkHelperEnumetator(url, timeout, wwwForm, callback));
            }

            /// <summary>
            /// A null jsonStr sends a GET; otherwise the UTF-8 bytes of jsonStr are posted, with
            /// the headers when given.
            /// </summary>
            static public void NetworkHelper(string url, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
            {
                instance.StartCoroutine(NetworkHelperEnumetator(url, jsonStr, callback, headers));
            }

            static public void NetworkHelper(string url, int timeout, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
            {
                instance.StartCoroutine(NetworkHelperEnumetator(url, timeout, jsonStr, callback, headers));
            }

            static public AY_Helper GetInstance()
            {
                return instance;
            }

            /// <summary>
            /// Keeps the first instance: a later AY_Helper destroys only its component, leaving its
            /// GameObject alive, and the survivor is kept across scene loads.
            /// </summary>
            void Awake()
            {
                if (instance != null)
                {
                    Destroy(this);
                    return;
                }
                instance = this;
                DontDestroyOnLoad(gameObject);
            }


            void OnApplicationPause(bool pauseStatus)
            {
                OnPauseAction(pauseStatus);
            }
            void OnPauseAction(bool pauseStatus)
            {
                onSystemCallTime++;
                // The very first notification is dropped when it is a resume, so listeners never
                // see a resume with no pause before it.
                if (onSystemCallTime == 1 && !pauseStatus)
                {
                    return;
                }
                // A pause notifies the delegate first and then the list from highest to lowest
                // sortingOrder; a resume runs the list the other way and the delegate last, so
                // restoring mirrors the order of teardown.
                if (pauseStatus)
                {
                    if (onSystem != null)
                    {
                        onSystem(pauseStatus);
                    }
                    for (int i = 0; i < onSystemList.Count; i++)
                    {
                        if (onSystemList[i] != null && onSystemList[i].action != null)
                        {
                            onSystemList[i].action(pauseStatus);
                        }
                    }
                }
                else
                {
                    // Restarting the counter makes playSeconds count only the time since this
                    // resume.
                    ResetPlaySeconds();
                    // Walking backwards lets RemoveAt drop null entries without shifting indexes
                    // still to be visited; the pause branch skips such entries but does not remove
                    // them.
                    for (int i = onSystemList.Count - 1; i >= 0; i--)
                    {
                        if (onSystemList[i] != null && onSystemList[i].action != null)
                        {
                            onSystemList[i].action(pauseStatus);
                        }
                        else
                        {
                            onSystemList.RemoveAt(i);
                        }
                    }
                    if (onSystem != null)
                    {
                        onSystem(pauseStatus);
                    }
                }


                if (pauseStatus)
                {
                    // UTC keeps the measured gap free of local time-zone or daylight-saving
                    // shifts.
                    timePause = System.DateTime.UtcNow;
                    if (onRealSystem != null)
                    {
                        onRealSystem(pauseStatus);
                    }
                }
                else
                {
                    timeResume = System.DateTime.UtcNow;
                    // A pause of 120 s leaves onRealSystem silent on resume, while one of 200 s
                    // passes false to it; a gap of exactly 180 s also counts.
                    if ((timeResume - timePause).TotalSeconds >= realPauseTime)
                    {
                        if (onRealSystem != null)
                        {
                            onRealSystem(pauseStatus);
                        }
                    }
                }
            }

            void OnApplicationQuit()
            {
                // The quit list runs from its end, so the lowest sortingOrder goes first, and null
                // entries are dropped as they are met.
                for (int i = onQuitList.Count - 1; i >= 0; i--)
                {
                    if (onQuitList[i] != null && onQuitList[i].action != null)
                    {
                        onQuitList[i].action();
                    }
                    else
                    {
                        onQuitList.RemoveAt(i);
                    }
                }
                

                // Then the pause path runs as well: timePause is recorded, and onSystem,
                // onSystemList and onRealSystem are called with true, so their listeners cannot
                // tell a quit from a pause.
                OnPauseAction(true);
            }
            void Update()
            {
                // Input.anyKey stays true while any key or mouse button is held, but each callback
                // is removed after its first call, so it fires only once.
                if (Input.anyKey)
                {
                    if (onAnyKeyMap.Count > 0)
                    {
                        // Looping over a copy of the keys allows removal inside the loop.
                        // Callbacks added during the loop are not in the copy and wait for a later
                        // frame, and ContainsKey skips ids that an earlier callback removed.
                        List<int> onAnyKeyList = new List<int>(onAnyKeyMap.Keys);
                        foreach (var id in onAnyKeyList)
                        {
                            if (onAnyKeyMap.ContainsKey(id) && onAnyKeyMap[id] != null)
                            {
                                onAnyKeyMap[id]();
                                onAnyKeyMap.Remove(id);
                            }
                        }
                    }
                }
            }

            static IEnumerator PerformWithDelayRealtimeEnumerator(float delay, Action callback, int iterations = 1)
            {
                if (iterations <= 0)
                {
                    while (true)
                    {
                        yield return new WaitForSecondsRealtime(delay);
                        callback();
                    }
                }
                else
                {
                    for (int i = 0; i < iterations; i++)
                    {
                        yield return new WaitForSecondsRealtime(delay);
                        callback();
                    }
                }
            }
            static IEnumerator PerformWithDelayEnumerator(float delay, Action callback, int iterations = 1)
            {
                if (iterations <= 0)
                {
                    while (true)
                    {
                        yield return new WaitForSeconds(delay);
                        callback();
                    }
                }
                else
                {
                    for (int i = 0; i < iterations; i++)
                    {
                        yield return new WaitForSeconds(delay);
                        callback();
                    }
                }
            }
            static IEnumerator PerformWithDelayFrameEnumerator(int delayFrame, Action callback)
            {

                while (delayFrame > 0)
                {
                    yield return null;
                    delayFrame--;
                }
                if (callback != null)
                {
                    callback();
                }
            }

            static IEnumerator PerformWithEndOfFrameEnumerator(Action callback)
            {
                yield return new WaitForEndOfFrame();
                if (callback != null)
                {
                    callback();
                }
            }

            static IEnumerator NetworkHelperEnumetator(string url, WWWForm wwwForm = null, Action<WWW> callback = null)
            {
                WWW www;
                if (wwwForm == null)
                {
                    www = new WWW(url);
                }
                else
                {
                    www = new WWW(url, wwwForm);
                }
                yield return www;
                if (callback != null)
                {
                    callback(www);
                }
            }

            static IEnumerator NetworkHelperEnumetator(string url, int timeout, WWWForm wwwForm, Action<WWW> callback)
            {
                WWW www;
                if (wwwForm == null)
                {
                    www = new WWW(url);
                }
                else
                {
                    www = new WWW(url, wwwForm);
                }
                if (timeout > 0)
                {
                    float startTime = Time.time;
                    while (true)
                    {
                        if (Time.time - startTime < timeout)
                        {
                            if (www.isDone)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                        yield return 0;
                    }
                    if (callback != null)
                    {
                        callback(www);
                    }
                }
                else
                {
                    yield return www;
                    if (callback != null)
                    {
                        callback(www);
                    }
                }
            }

            static IEnumerator NetworkHelperEnumetator(string url, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
            {
                WWW www;
                if (jsonStr == null)
                {
                    www = new WWW(url);
                }
                else
                {
                    byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonStr);
                    if (headers == null)
                    {
                        www = new WWW(url, bodyRaw);
                    }
                    else
                    {
                        www = new WWW(url, bodyRaw, headers);
                    }
                }

                yield return www;
                if (callback != null)
                {
                    callback(www);
                }
            }

            /// <summary>
            /// Uses the JSON body rules of the untimed JSON overload together with the frame-polled
            /// timeout of the form version.
            /// </summary>
            static IEnumerator NetworkHelperEnumetator(string url, int timeout, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
            {
                WWW www;
                if (jsonStr == null)
                {
                    www = new WWW(url);
                }
                else
                {
                    byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonStr);
                    if (headers == null)
                    {
                        www = new WWW(url, bodyRaw);
                    }
                    else
                    {
                        www = new WWW(url, bodyRaw, headers);
                    }
                }
                if (timeout > 0)
                {
                    float startTime = Time.time;
                    while (true)
                    {
                        if (Time.time - startTime < timeout)
                        {
                            if (www.isDone)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                        yield return 0;
                    }
                    if (callback != null)
                    {
                        callback(www);
                    }
                }
                else
                {
                    yield return www;
                    if (callback != null)
                    {
                        callback(www);
                    }
                }
            }
        }
    }
}
