/*
 * Scope of a location rule; Global is zero, so an unset rule counts as global.
 */
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public enum RuleType
    {
        [EnumMember]
        Global = 0,
        [EnumMember]
        Local = 1
    }
}
