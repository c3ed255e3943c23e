// Stand-in for the Fabric Crashlytics SDK (Fabric.Crashlytics.Crashlytics): there is no crash
// reporting service here, so a recorded exception is logged and Crash throws.
using System;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Debug.Log("Crashlytics.RecordCustomException: " + name + ": " + reason + "\n" + stackTraceString);
        }

        public static void Crash()
        {
            throw new Exception("Crashlytics.Crash: test crash");
        }
    }
}
