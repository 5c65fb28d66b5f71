/*
 * Combinable bit flags with one bit per member; bit 0x10 has no member here.
 */
using System;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
  [Flags]
  internal enum ImportFlags
  {
    MI_MULTIPAGE = 0x00000001,
    MI_SINGLEPAGE = 0x00000002,
    MI_OCR = 0x00000004,
    MI_INDEX = 0x00000008,
    MI_BREAK = 0x00000020,
    MI_EDOCCONV = 0x00000040
  }
}
