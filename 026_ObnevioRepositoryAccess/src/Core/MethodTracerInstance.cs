namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The tracer that <see cref="GetMethodTracer"/> hands out: it passes each call to the
    /// library's tracer, so callers can keep it in a variable.
    /// </summary>
    public partial class MethodTracer
    {
        private static readonly MethodTracer Instance = new MethodTracer();

        private MethodTracer()
        {
        }

        internal bool IsInitialized()
        {
            return RATracer.IsInitialized();
        }

        internal void TraceMethod()
        {
            RATracer.TraceMethod();
        }

        internal void TraceMethod(object value)
        {
            RATracer.TraceMethod(value);
        }

        internal EndOfCallTracer TraceMethodTime(object value)
        {
            return RATracer.TraceMethodTime(value);
        }
    }
}
