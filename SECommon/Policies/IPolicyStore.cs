/*
 * Contract for reading or swapping the current policy and, through IPolicyMatcher, for matching a
 * path to its key.
 */
using System.ServiceModel;
using SECommon.Policies.Models;
using SECommon.Services;

namespace SECommon.Policies
{
    [ServiceContract]
    public interface IPolicyStore : IService, IPolicyMatcher
    {
        [OperationContract]
        Policy GetCurrentPolicy();

        [OperationContract]
        Policy SetCurrentPolicy(Policy policy);
    }
}
