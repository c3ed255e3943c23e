// Stand-in for the Polymer ad SDK (namespace Polymer): UPConstant, the SDK's constants.
namespace Polymer
{
    public class UPConstant
    {
        // The state of the user's consent to the use of their data (asked of EU users only).
        public enum UPAccessPrivacyInfoStatusEnum
        {
            UPAccessPrivacyInfoStatusNotStart,
            UPAccessPrivacyInfoStatusFailed,
            UPAccessPrivacyInfoStatusAccepted
        }
    }
}
