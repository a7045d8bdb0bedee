/*
 * Contract for being told that a file has been opened.
 */
using System.ServiceModel;
using SECommon.Services;

namespace SECommon.SharePoint
{
    [ServiceContract]
    public interface ISharePointFileService : IService
    {
        [OperationContract]
        void OnFileOpened(string filePath);
    }
}
