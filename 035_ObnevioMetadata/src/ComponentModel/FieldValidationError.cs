/*
 * Carries one validation failure as a field name, an index and a message.
 */
using System;

namespace Obnevio.Metadata.ComponentModel
{
    public struct FieldValidationError
    {
        public string Field;
        public int Index;
        public string Message;
    }
}
