/*
 * Describes a key as a serializable data contract: Base64 key material, the action and capability
 * it grants, and flags for default use and preventing override. A Guid gives each key its
 * identity. Equality and hashing depend only on Id, so two keys with the same Id but different
 * material compare equal.
 */
using System;
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public class Key
    {
        [DataMember]
        public bool IsDefault { get; set; }
        [DataMember]
        public PolicyAction Action { get; set; }
        [DataMember]
        public string MaterialBase64 { get; set; }
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public KeyCapability Capability { get; set; }
        [DataMember]
        public bool PreventOverride { get; set; }
        public static readonly Key RawKey = new Key
        {
            Description = "Hardcoded RAW Access Key",
            Id = Guid.Parse("848c6a75-1ab2-4fc0-9702-a5c5e21aeede"),
            Action = PolicyAction.Raw,
            Capability = KeyCapability.Special,
            IsDefault = false,
            MaterialBase64 = Convert.ToBase64String(new byte[32])
        };

        /// <summary>
        /// Any other Key with the same Id is equal, whatever its other properties hold.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Key key && key.Id == Id;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes only Id to stay consistent with Equals, so keys with equal Ids share a hash.
            return 2108858624 + Id.GetHashCode();
        }
    }
}
