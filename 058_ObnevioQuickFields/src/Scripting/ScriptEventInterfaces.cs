namespace Obnevio.QuickFields.Scripting
{
    /// <summary>The argument of a scripting event the script may cancel.</summary>
    public interface ICancelableScriptEvent
    {
        bool Cancel { get; set; }
    }

    /// <summary>A cancelable scripting event carrying the XML of the document or page, which the script may change.</summary>
    public interface ICancelableXmlScriptEvent : ICancelableScriptEvent
    {
        string Xml { get; set; }
    }

    /// <summary>A scripting event whose script gives a result back.</summary>
    public interface IResultScriptEvent<T>
    {
        T Result { get; set; }
    }
}
