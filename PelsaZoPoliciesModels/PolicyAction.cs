/*
 * Actions a key can carry; no member is zero, so an unset value matches none of them.
 */
using System.Runtime.Serialization;

namespace PelsaZo.Policies.Models
{
    [DataContract]
    public enum PolicyAction
    {
        [EnumMember]
        Raw = 1288,
        [EnumMember]
        EncDec = 1289,
        [EnumMember]
        Fail = 1290
    }
}
