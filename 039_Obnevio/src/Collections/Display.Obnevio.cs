namespace Obnevio
{
    /// <summary>
    /// A value with the text shown for it, under the root namespace the older callers use; the
    /// same as Obnevio.Collections.Display.
    /// </summary>
    public class Display<T> : Obnevio.Collections.Display<T>
    {
        public Display(T value) : base(value) { }

        public Display(T value, string display) : base(value, display) { }
    }
}
