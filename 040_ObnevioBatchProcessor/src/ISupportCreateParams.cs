/*
 * Lets an object receive named creation parameters as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace Obnevio.BatchProcessor;

public interface ISupportCreateParams
{
    void SetCreateParams( IDictionary<string, object> createParams );
}
