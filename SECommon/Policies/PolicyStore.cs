/*
 * Holds the current policy in a single field that is swapped atomically, and matches file paths to
 * keys from that policy.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using PelsaZo.Policies.Models;
using SECommon.Policies.Models;
using SECommon.Services;

namespace SECommon.Policies
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class PolicyStore : HostedService, IPolicyStore
    {
        private Policy currentPolicy = Policy.Default;

        public Policy GetCurrentPolicy()
        {
            // Pairs with the Interlocked swap so readers on other threads see the newest policy
            // object; SetCurrentPolicy returns the old one.
            return Volatile.Read(ref currentPolicy);
        }

        public Policy SetCurrentPolicy(Policy policy)
        {
            return Interlocked.Exchange(ref currentPolicy, policy);
        }

        public Key GetKeyForPath(string filePath, bool useDefaultKey)
        {
            // The policy is read once, so the rule and key lookups both use the same policy even
            // if it is swapped meanwhile.
            var policy = GetCurrentPolicy();
            var fullPath = Path.GetFullPath(filePath);
            // Rules are tried in list order and the first enclosing folder wins. If its KeyId is
            // missing from Keys, the result is null with no fallback to the default key.
            var rule = policy.LocationRules.FirstOrDefault(x => IsUnder(fullPath, x.Path));

            if (rule != null)
                return policy.Keys.FirstOrDefault(x => x.Id == rule.KeyId);

            return useDefaultKey ? policy.Keys.FirstOrDefault(x => x.IsDefault) : null;
        }

        private static bool IsUnder(string fullPath, string rulePath)
        {
            // Trimming and then adding one separator makes /t/Secure match /t/Secure/a but not
            // /t/SecureNot/a.
            var folder = Path.GetFullPath(Environment.ExpandEnvironmentVariables(rulePath)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            return fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }
    }
}
