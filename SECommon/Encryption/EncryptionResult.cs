/*
 * Outcomes that the encryption service's file operations report to callers.
 */
namespace SECommon.Encryption
{
    public enum EncryptionResult
    {
        Success,
        AlreadyEncrypted,
        NotEncrypted,
        NoKey,
        Failed
    }
}
