using System.ServiceModel;
using PelsaZo.Policies.Models;

namespace SECommon.Policies
{
    [ServiceContract]
    public interface IPolicyMatcher
    {
        /// <summary>The first matching rule's key, else the default key when asked, else null.</summary>
        [OperationContract]
        Key GetKeyForPath(string filePath, bool useDefaultKey);
    }
}
