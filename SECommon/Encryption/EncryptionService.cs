/*
 * Encrypts, decrypts and inspects files in place, with each operation passing a lambda to Run. Run
 * reads the whole file, takes the key Id from a valid header (null otherwise) and finds the key
 * with that Id in the current policy. It hands all three to the lambda, and any exception is
 * logged as a Process warning and becomes Failed. The policy store comes from ServicesHost, so it
 * must be hosted before any call.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using PelsaZo.Policies.Models;
using SECommon.Logging;
using SECommon.Logging.Models;
using SECommon.Policies;
using SECommon.Services;

namespace SECommon.Encryption
{
    /// <summary>
    /// Encrypts files in place: ASCII "SEENC1", the key Id (16 bytes), the IV (16 bytes), then the
    /// AES-256-CBC (PKCS7) cipher text of the whole plain content. Keys come from the policy store.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EncryptionService : HostedService, IEncryptionService
    {
        private static readonly byte[] Header = Encoding.ASCII.GetBytes("SEENC1");

        /// <summary>
        /// 6 header bytes, 16 key-Id bytes and 16 IV bytes mean cipher text starts at byte 38. That
        /// is also the shortest length a file can have and still be read as encrypted.
        /// </summary>
        private const int DataOffset = 38;

        private static IPolicyStore PolicyStore => ServicesHost.GetServiceObject<IPolicyStore>();

        public EncryptionResult EncryptFile(string filePath, bool useDefaultKey)
        {
            return Run(filePath, (content, keyId, _) =>
            {
                var key = PolicyStore.GetKeyForPath(filePath, useDefaultKey);

                if (keyId != null)
                    return EncryptionResult.AlreadyEncrypted;
                // This runs after the already-encrypted test, and a missing key and a key whose
                // action is not EncDec both give NoKey.
                if (key?.Action != PolicyAction.EncDec)
                    return EncryptionResult.NoKey;

                using var aes = CreateAes(key);
                using var encryptor = aes.CreateEncryptor();
                // Aes.Create supplies a random IV and uses CBC with PKCS7 padding. The IV is
                // stored right after the key Id so decryption can read it back.
                File.WriteAllBytes(filePath, Header.Concat(key.Id.ToByteArray()).Concat(aes.IV).Concat(encryptor.TransformFinalBlock(content, 0, content.Length)).ToArray());

                return EncryptionResult.Success;
            });
        }

        public EncryptionResult DecryptFile(string filePath)
        {
            return Run(filePath, (content, keyId, key) =>
            {
                if (keyId == null)
                    return EncryptionResult.NotEncrypted;
                if (key == null)
                    return EncryptionResult.NoKey;

                using var aes = CreateAes(key);
                // The IV sits at bytes 22 to 37, after the 6-byte header and the 16-byte key Id.
                aes.IV = content.Skip(22).Take(16).ToArray();
                using var decryptor = aes.CreateDecryptor();
                File.WriteAllBytes(filePath, decryptor.TransformFinalBlock(content, DataOffset, content.Length - DataOffset));

                return EncryptionResult.Success;
            });
        }

        public EncryptionResult GetEncryptionState(string filePath, out bool isEncrypted, out Guid keyId, out bool isKeyAvailable, out PolicyAction keyAction, out string keyDescription)
        {
            Guid? id = null;
            Key key = null;
            // The lambda only captures what Run found. If Run fails, id and key stay null, so the
            // outputs describe a plain file with no key.
            var result = Run(filePath, (_, x, y) =>
            {
                (id, key) = (x, y);
                return EncryptionResult.Success;
            });

            isEncrypted = id != null;
            keyId = id ?? Guid.Empty;
            isKeyAvailable = key != null;
            keyAction = key?.Action ?? default(PolicyAction);
            keyDescription = key?.Description;

            return result;
        }

        private static EncryptionResult Run(string filePath, Func<byte[], Guid?, Key, EncryptionResult> operation)
        {
            try
            {
                var content = File.ReadAllBytes(filePath);
                var keyId = content.Length >= DataOffset && content.Take(Header.Length).SequenceEqual(Header) ? new Guid(content.Skip(Header.Length).Take(16).ToArray()) : (Guid?)null;

                // A plain file passes a null Id, which equals no key's Id, so the key it gets is
                // null as well.
                return operation(content, keyId, PolicyStore.GetCurrentPolicy().Keys.FirstOrDefault(x => x.Id == keyId));
            }
            catch (Exception exception)
            {
                LogService.LogExceptionLocalized(LogCategory.Process, LogLevel.Warning, exception);

                return EncryptionResult.Failed;
            }
        }

        private static Aes CreateAes(Key key)
        {
            var aes = Aes.Create();
            aes.Key = Convert.FromBase64String(key.MaterialBase64);

            return aes;
        }
    }
}
