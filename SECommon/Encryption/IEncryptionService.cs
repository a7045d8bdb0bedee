/*
 * Declares the encryption operations as a service contract, so ServicesHost can expose them over
 * HTTP and clients can reach them through a channel.
 */
using System;
using System.ServiceModel;
using PelsaZo.Policies.Models;
using SECommon.Services;

namespace SECommon.Encryption
{
    [ServiceContract]
    public interface IEncryptionService : IService
    {
        [OperationContract]
        EncryptionResult EncryptFile(string filePath, bool useDefaultKey);

        [OperationContract]
        EncryptionResult DecryptFile(string filePath);

        [OperationContract]
        EncryptionResult GetEncryptionState(string filePath, out bool isEncrypted, out Guid keyId, out bool isKeyAvailable, out PolicyAction keyAction, out string keyDescription);
    }
}
