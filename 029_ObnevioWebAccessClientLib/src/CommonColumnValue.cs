/*
 * Holds one column cell as a code, a raw value and its text; Default is one shared empty instance.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonColumnValue
    {
        public static CommonColumnValue Default = new CommonColumnValue { Code = "", StringValue = "", RawValue = null };
        public object RawValue { get; set; }
        public string StringValue { get; set; }
        public string Code { get; set; }
    }
}
