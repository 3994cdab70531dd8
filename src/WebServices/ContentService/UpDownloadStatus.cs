/*
 * Status values for an upload or download, either success or a specific kind of failure.
 */
namespace Autodesk.AutoCADM.WebServices.ContentService
{
    public enum UpDownloadStatus
    {
        OK,
        NotLoggedIn,
        NotFound,
        Forbidden,
        Failed,
        Unauthorized,
        RequestTimeout,
        InternalServerError,
        BadGateway
    }
}
