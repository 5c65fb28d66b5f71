namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Callback signature that receives the path of a newly created temporary file.
    /// </summary>
    internal delegate void TempFileCreated(string temppath);
}
