using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// The A/B test group of this device: "A" or "B" from the last hex digit of the MD5 of its
    /// device id (even gives "A"), kept in "sys" once known. SetUserGroup overrides it.
    /// </summary>
    public static class AY_AlphaBeta
    {
        private const string KEY_USER_GROUP = "ay_user_group";

        public static string GetUserGroup()
        {
            string group = AY_Data.GetString("sys", KEY_USER_GROUP, string.Empty);
            if (string.IsNullOrEmpty(group))
            {
                string md5 = AY_Utils.Md5Sum(AY_Utils.GetDeviceId());
                group = System.Convert.ToInt32(md5.Substring(md5.Length - 1), 16) % 2 == 0 ? "A" : "B";
                SetUserGroup(group);
            }
            return group;
        }

        public static void SetUserGroup(string group)
        {
            AY_DebugForAY.Log("alphabeta", "SetUserGroup: " + group);
            AY_Data.SetString("sys", KEY_USER_GROUP, group, true);
        }
    }
}
