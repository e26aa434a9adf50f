/*
 * Two string-backed value types, one for request kinds and one for connection kinds. Each exposes
 * its known values as static instances and converts implicitly to and from plain strings. Because
 * of the JsonProperty attribute, each serializes as an object with a "type" member rather than as
 * a bare string.
 */
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    public class RequestObjectType
    {
        [JsonProperty(PropertyName = "type")]
        public string Type { get; private set; }

        /// <summary>
        /// These are the named known values; any other text can still become an instance through
        /// the string conversion.
        /// </summary>
        public static RequestObjectType ConnectionApproval = new RequestObjectType("connection_approval");
        public static RequestObjectType MembershipApproval = new RequestObjectType("membership_approval");
        public static RequestObjectType GroupInvitation = new RequestObjectType("group_invitation");

        private RequestObjectType() { }

        private RequestObjectType(string type)
        {
            Type = type;
        }

        public static implicit operator string(RequestObjectType requestObjectType)
        {
            return requestObjectType.Type;
        }

        /// <summary>
        /// Builds a new instance on every call, so "connection_approval" converted here is a
        /// different object from ConnectionApproval. Compare through Type or the string conversion,
        /// since reference comparison will not match.
        /// </summary>
        public static implicit operator RequestObjectType(string requestObjectType)
        {
            return new RequestObjectType(requestObjectType);
        }

        public override string ToString()
        {
            return Type;
        }
    }

    public class RequestObjectConnectionType
    {
        [JsonProperty(PropertyName = "type")]
        public string Type { get; private set; }

        public static RequestObjectConnectionType Friend = new RequestObjectConnectionType("friend");

        private RequestObjectConnectionType() { }

        private RequestObjectConnectionType(string type)
        {
            Type = type;
        }

        public static implicit operator string(RequestObjectConnectionType requestObjectConnectionType)
        {
            return requestObjectConnectionType.Type;
        }

        /// <summary>
        /// Same conversion as for request types: each call yields a fresh instance.
        /// </summary>
        public static implicit operator RequestObjectConnectionType(string requestObjectConnectionType)
        {
            return new RequestObjectConnectionType(requestObjectConnectionType);
        }

        public override string ToString()
        {
            return Type;
        }
    }
}
