/*
 * Lists what a key may be used for, serialized by member name; Special stands apart at 100.
 */
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public enum KeyCapability
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Location = 1,
        [EnumMember]
        Application = 2,
        [EnumMember]
        Special = 100
    }
}
