/*
 * Loads a set of UI strings from a JSON text asset under Resources and keeps them in one static
 * field. The static constructor runs Init when the class is first used. Init reads the saved
 * language code from AY_Data, defaulting to "en", builds the resource path, and parses the asset
 * with JsonUtility into AY_LocalizationInfoForAY. ChangeLanguage saves a new code and reloads, but
 * only when an asset for that code exists.
 */
using UnityEngine;
using RalbeVex.Public;

namespace RalbeVex.Private{
	public class AY_LocalizationForAY {
        const string LOCAL_CATEGORY = "localization_for_ralbevex_category";
        const string KEY_CURRENT_LANGUAGE = "ay_cur_lang";
        /// <summary>
        /// Filled with the language code, so "en" gives the resource path AYLanguage/en.
        /// </summary>
        const string languagePathFormat = "AYLanguage/{0}";
        static string currentLanguage;

        //語言檔
        public static AY_LocalizationInfoForAY localizationInfo;

        static AY_LocalizationForAY(){
            Init();
        }
        static void Init(){
            currentLanguage = AY_Data.GetString("sys", KEY_CURRENT_LANGUAGE, "en");
            string localfilepath = string.Format(languagePathFormat, currentLanguage);
            TextAsset textAsset = Resources.Load<TextAsset>(localfilepath);
            string _json = textAsset.text;
            AY_LocalizationForAY.localizationInfo = JsonUtility.FromJson<AY_LocalizationInfoForAY>(_json);
        }

        public static void ChangeLanguage(string language){
            // Checks that the asset exists first, so an unknown code is never saved and the
            // current strings stay loaded.
            if (Resources.Load<TextAsset>(string.Format(languagePathFormat, language)) == null) return;
            // Saved before Init because Init reads the language back from AY_Data rather than
            // taking it as an argument.
            AY_Data.SetString("sys", KEY_CURRENT_LANGUAGE, language, true);
            Init();
        }
	}

    /// <summary>
    /// JsonUtility fills public fields by name, so these names must match the JSON keys; a key
    /// missing from the file leaves its field null.
    /// </summary>
    [System.Serializable]
    public class AY_LocalizationInfoForAY {
        public string BtnOK;
        public string BtnCancel;

        public string FbAccountTitle;
        public string FbAccountMsg;
        public string TwAccountTitle;
        public string TwAccountMsg;

        public string FbNoAccountTitle;
        public string FbNoAccountMsg;
        public string TwNoAccountTitle;
        public string TwNoAccountMsg;

        public string RewardAdTitle;
        public string RewardAdMsg;

        public string GoogleAddAccountTitle;
        public string GoogleAddAccountMsg;
        public string GoogleAddAccountLogin;

        public string PurchaseArriveTitle;
        public string PurchaseArriveMsg;

        public string FreePurchaseTitle;
        public string FreePurchaseMsg;
        public string FreePurchaseArriveTitle;
        public string FreePurchaseArriveMsg;

        public string RestoreTitle;
        public string RestoreMsgSuccess;
        public string RestoreMsgFail;
        public string RestoreMsgNothing;
        public string RestoreMsgAccountError;

        public string RedeemErrorTitle;
        public string RedeemErrorMsgNet;
        public string RedeemErrorMsgNullId;
        public string RedeemSuccessTitle;
        public string RedeemSuccessMsg;

        public string NotifyOpenSettingsTitle;
        public string NotifyOpenSettingsMsg;
        public string NotifyOpenSettingsOK;
        public string NotifyOpenSettingsCancel;

        public string MonthcardMessageFormat;

    }
}
