using System;
using System.Collections.Generic;
using CloudSave;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// The cloud save, keyed by the Facebook user id. A read answers
    /// {"response":{"&lt;user id&gt;":{"&lt;key&gt;":"&lt;value&gt;"}}} with the users that have any
    /// of the asked keys, one frame after the request. Writes are sent at once; tag and record name
    /// what the write is for and are only logged.
    /// </summary>
    public static class AY_Api
    {
        private const string logTag = "api";

        public static void GetFBData(List<string> userIds, List<string> keys, Action<string> callback)
        {
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                string response = CloudRecords.Get(userIds, keys);
                AY_DebugForAY.Log(logTag, "GetFBData: " + response);
                if (callback != null)
                    callback(response);
            });
        }

        public static void SetFBData(string userId, Dictionary<string, string> data, string tag, string record)
        {
            AY_DebugForAY.LogFormat(logTag, "SetFBData {0} tag:{1} record:{2}", userId, tag, record);
            CloudRecords.Set(userId, data);
        }

        /// <summary>
        /// Stores only the values larger than those already stored, so a level in the cloud never
        /// goes down.
        /// </summary>
        public static void SetLargeFBData(string userId, Dictionary<string, int> data, string tag, string record)
        {
            AY_DebugForAY.LogFormat(logTag, "SetLargeFBData {0} tag:{1} record:{2}", userId, tag, record);
            CloudRecords.SetLarger(userId, data);
        }
    }
}
