/*
 * Names the platform a rule's path applies to; None, at zero, is what an unset field holds,
 * distinct from All.
 */
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public enum PathPlatform
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        All = 1,
        [EnumMember]
        Windows = 2,
        [EnumMember]
        Mac = 3,
        [EnumMember]
        Web = 4,
        [EnumMember]
        SharePoint = 5
    }
}
