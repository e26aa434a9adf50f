/*
 * Carries a compliancy check result, plus the raw response text parsed as a JSON object, to
 * whoever handles the event.
 */
using Ixtarex.Util;
using Ixtarex.P3D;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    public class CompliancyEventArgs
    {
        public CompliancyComponent.CompliancyErrors result;
        public JObject jsonRawResponse;

        public CompliancyEventArgs(CompliancyComponent.CompliancyErrors result, string rawResponse)
        {
            this.result = result;
            // An empty response sets jsonRawResponse to null instead of being parsed.
            this.jsonRawResponse = rawResponse.Length > 0 ? Json.LoadObject(rawResponse) : null;
        }
    }
}
