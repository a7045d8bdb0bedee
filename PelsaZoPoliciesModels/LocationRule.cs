/*
 * Links a path to a key through KeyId, which matches Key.Id. It records how the path is written,
 * which platform it targets, whether the rule is global or local, and whether initial encryption
 * applies.
 */
using System;
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public class LocationRule
    {
        [DataMember]
        public Guid KeyId { get; set; }
        [DataMember]
        public PathType PathType { get; set; }
        [DataMember]
        public bool InitialEncryption { get; set; }
        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public string ResolvedPath { get; set; }
        [DataMember]
        public PathPlatform PathPlatform { get; set; }
        [DataMember]
        public RuleType RuleType { get; set; }
    }
}
