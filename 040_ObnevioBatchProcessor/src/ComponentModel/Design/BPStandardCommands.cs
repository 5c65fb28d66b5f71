/*
 * Bit flags of standard editing commands; Clipboard combines to 0x7 and All combines to 0x3F.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

[Flags]
public enum BPStandardCommands
{
	None = 0x0,
	Copy = 0x1,
	Cut = 0x2,
	Paste = 0x4,
	Rename = 0x8,
	Delete = 0x10,
	Enable = 0x20,
	Clipboard = Copy | Cut | Paste,
	All = Clipboard | Rename | Delete | Enable
}
