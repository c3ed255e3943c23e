/*
 * Static keychain entry points that first check Application.platform and return at once unless the
 * code runs in the macOS editor or in an iPhone player. The class holds no state, so each call
 * stands on its own.
 */
using UnityEngine;

namespace RalbeVex
{
    namespace Private
    {
        public class AY_Keychain
        {
            public AY_Keychain()
            { 
            }
            public static void SaveKeychain(string keychainKey, string keychainValue)
            {
                if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    return;
                }
            }

            public static string LoadKeychain(string keychainKey)
            {
                if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    // On other platforms the result is string.Empty for every key.
                    return string.Empty;
                }

                return string.Empty;
            }


            public static void DeleteKeychain(string keychainKey)
            {
                if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    return;
                }
            }


            public static void ClearKeychain()
            {
                if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    return;
                }
            }
        }
    }
}
