// 040's IRepositoryInfoProvider asks for IList Templates and RetrieveFullTemplate(..., IServiceProvider),
// while its implementer here and its callers in 058/061 use IEnumerable Templates and
// RetrieveFullTemplate(template, editable, creatable[, fieldValues]). This file forwards the two until
// 040's interface takes the implementer's form; then it goes.
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.Connection.Web
{
    partial class WebRepositoryInfo
    {
        IList<TemplateProperties> IRepositoryInfoProvider.Templates
        {
            get { return new List<TemplateProperties>(Templates); }
        }

        TemplateProperties IRepositoryInfoProvider.RetrieveFullTemplate(TemplateProperties template, bool includeFields, bool includeListValues, IServiceProvider provider)
        {
            return RetrieveFullTemplate(template, includeFields, includeListValues);
        }
    }
}
