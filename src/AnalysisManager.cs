/*
 * Debug helpers that write to Unity's error log: the name of the running method, the chain of
 * callers, the frame count with time, and the milliseconds between paired StartStopwatch and
 * EndStopwatch calls on one instance.
 */
using UnityEngine;
using System.Reflection;

public class AnalysisManager
{
    /// <summary>
    /// Frame 0 is this method itself, so the default of 1 gives its caller's name and 2 gives the
    /// caller's caller.
    /// </summary>
    public static string WriteCurMethodName(int frameIndex = 1)
    {
        System.Diagnostics.StackTrace tmpStackTrace = new System.Diagnostics.StackTrace();

        System.Diagnostics.StackFrame tmpStackFrame = tmpStackTrace.GetFrame(frameIndex);

        MethodBase tmpMethod = tmpStackFrame.GetMethod();

        return tmpMethod.Name;
    }

    public static void CallingSequence()
    {
        // Skipping one frame leaves CallingSequence out, so the log lists the callers from nearest
        // to outermost.
        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(1, true);
        for (int j = 0; j < trace.FrameCount; j++)
        {
            var traceFrame = trace.GetFrame(j);
            Debug.LogErrorFormat("Method: {0}", traceFrame.GetMethod());
        }
    }

    private static int nowFrameCount = 0;
    public static void WriteNowFrameCount()
    {
        Debug.LogError(WriteCurMethodName(2) + " => Now Frame Count = " + Time.frameCount + ", time = " + Time.time);
    }

    System.Diagnostics.Stopwatch sw;
    public void StartStopwatch()
    {
        sw = new System.Diagnostics.Stopwatch();
        sw.Reset();
        sw.Start();
    }

    public void EndStopwatch()
    {
        // sw exists only after StartStopwatch runs on this instance. Index 2 skips
        // GetCurMethodName and EndStopwatch, so the log names the method that ended the timing.
        sw.Stop(); Debug.LogErrorFormat(GetCurMethodName(2) + " => use time = {0} ms .. ", sw.ElapsedMilliseconds);
    }

    public string GetCurMethodName(int frameIndex)
    {
        System.Diagnostics.StackTrace tmpStackTrace = new System.Diagnostics.StackTrace();

        System.Diagnostics.StackFrame tmpStackFrame = tmpStackTrace.GetFrame(frameIndex);

        MethodBase tmpMethod = tmpStackFrame.GetMethod();

        return tmpMethod.Name;
    }
}
