/*
 * Bit values for the parts a document class carries.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public enum DocumentClassFlags
{
	None = 0x0,
	Images = 0x1,
	Text = 0x2,
	SampleImages = 0x4,
	Fields = 0x8,
	Tags = 0x10,
	EDocs = 0x20,
	Identifications = 0x40,
	Enhancements = 0x80,
	QuickFields = 0x1000000,
	Scanning = 0x2000000,
	Intuition = 0x4000000,
	Reserved1 = 0x10000000,
	Reserved2 = 0x20000000,
	Reserved3 = 0x40000000,
	/// <summary>
	/// DefaultDocClass is 0x10000FF: the eight low parts plus QuickFields, with Scanning, Intuition
	/// and the reserved bits left clear.
	/// </summary>
	DefaultDocClass = Images | Text | SampleImages | Fields | Tags | EDocs | Identifications | Enhancements | QuickFields
}
