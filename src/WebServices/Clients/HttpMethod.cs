namespace Autodesk.AutoCADM.WebServices.Clients
{
    /// <summary>
    /// HTTP method of a REST request; the name, upper-cased, is the method sent.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
        Delete
    }
}
