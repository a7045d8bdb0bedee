/*
 * In-process tests of path-to-key matching and file encryption. xUnit builds a new instance for
 * each test, giving it a fresh temp folder and a policy with a rule key for that folder's Secure
 * subfolder plus a separate default key. Each test also gets a PolicyStore hosted in ServicesHost,
 * where EncryptionService looks it up.
 */
using System;
using System.IO;
using PelsaZo.Policies.Models;
using SECommon.Encryption;
using SECommon.Policies;
using SECommon.Policies.Models;
using SECommon.Services;
using Xunit;

namespace SEService.Tests
{
    /// <summary>In process, joined as the service joins them.</summary>
    public class RuleTests
    {
        private readonly string folder = Path.GetTempPath() + Guid.NewGuid();

        /// <summary>
        /// Both keys reuse the raw key's material and differ in Id, so either can decrypt what the
        /// other encrypts.
        /// </summary>
        private readonly Key ruleKey = new Key { Id = Guid.NewGuid(), Action = PolicyAction.EncDec, MaterialBase64 = Key.RawKey.MaterialBase64 };

        private readonly Key defaultKey = new Key { Id = Guid.NewGuid(), Action = PolicyAction.EncDec, MaterialBase64 = Key.RawKey.MaterialBase64, IsDefault = true };

        private readonly PolicyStore store = new PolicyStore();

        private readonly EncryptionService encryption = new EncryptionService();

        public RuleTests()
        {
            Directory.CreateDirectory(folder + "/Secure");
            // IsUnder expands %SE_TEST_FOLDER% in the rule path, so the variable must be set
            // before any matching.
            Environment.SetEnvironmentVariable("SE_TEST_FOLDER", folder);
            store.SetCurrentPolicy(new Policy { Keys = { ruleKey, defaultKey }, LocationRules = { new LocationRule { KeyId = ruleKey.Id, Path = "%SE_TEST_FOLDER%/Secure" } } });
            // Hosted without an endpoint, replacing the store that an earlier test registered
            // under the same type.
            ServicesHost.HostService<IPolicyStore>(store, false);
        }

        [Fact]
        public void KeyForPathIsTheRuleKeyElseTheDefaultKeyOnlyWhenAsked()
        {
            Assert.Equal(ruleKey, store.GetKeyForPath(folder + "/Secure/a", false));
            // SecureNot shares the Secure prefix but lies outside the rule, so only the default
            // key matches, and only because it was asked for.
            Assert.Equal(defaultKey, store.GetKeyForPath(folder + "/SecureNot/a", true));
            // With no rule and no default requested, the result is null.
            Assert.Null(store.GetKeyForPath(folder + "/a", false));
        }

        [Fact]
        public void FileUnderARuleRoundTrips()
        {
            var path = folder + "/Secure/a";
            File.WriteAllText(path, "TEST");

            Assert.Equal(EncryptionResult.Success, encryption.EncryptFile(path, false));
            Assert.Matches("^SEENC1", File.ReadAllText(path));
            Assert.DoesNotContain("TEST", File.ReadAllText(path));
            Assert.Equal(EncryptionResult.AlreadyEncrypted, encryption.EncryptFile(path, false));
            Assert.Equal(EncryptionResult.Success, encryption.DecryptFile(path));
            Assert.Equal("TEST", File.ReadAllText(path));
            // Decryption removed the header, so a second decryption sees a plain file.
            Assert.Equal(EncryptionResult.NotEncrypted, encryption.DecryptFile(path));
        }

        [Fact]
        public void MissingOrUnusableKeysGiveNoKey()
        {
            var path = folder + "/a";
            File.WriteAllText(path, "TEST");
            Assert.Equal(EncryptionResult.NoKey, encryption.EncryptFile(path, false));
            // The policy holds this same Key object, so changing its action changes the store's
            // key directly.
            defaultKey.Action = PolicyAction.Fail;
            Assert.Equal(EncryptionResult.NoKey, encryption.EncryptFile(path, true));
            defaultKey.Action = PolicyAction.EncDec;
            Assert.Equal(EncryptionResult.Success, encryption.EncryptFile(path, true));

            // The default policy lacks the key the file was encrypted with.
            store.SetCurrentPolicy(Policy.Default);
            Assert.Equal(EncryptionResult.NoKey, encryption.DecryptFile(path));
            encryption.GetEncryptionState(path, out var isEncrypted, out var keyId, out var isKeyAvailable, out var keyAction, out _);
            // The header still names the default key's Id, but that key is gone from the policy,
            // so it is unavailable and its action is the enum's zero value.
            Assert.Equal((true, defaultKey.Id, false, (PolicyAction)0), (isEncrypted, keyId, isKeyAvailable, keyAction));
        }
    }
}
