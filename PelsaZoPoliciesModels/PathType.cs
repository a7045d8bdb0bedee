/*
 * Tells how a location rule's Path is expressed; None, at zero, is what an unset field holds.
 */
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public enum PathType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Absolute = 1,
        [EnumMember]
        Template = 2,
        [EnumMember]
        EnvVar = 3,
        [EnumMember]
        Network = 4,
        [EnumMember]
        SharePoint = 5
    }
}
