namespace Evvilor.Quaterix.Helpers
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Evvilor.Quaterix.Models;

    /// <summary>
    /// Json helper.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// Serialize response.
        /// </summary>
        /// <returns>serialized response.</returns>
        /// <param name="responseBody">The object to serialize.</param>
        public static string SerializeResponse(object responseBody)
        {
            // Any object graph is accepted; Newtonsoft.Json's default settings apply, so null
            // members are written out as null.
            return JsonConvert.SerializeObject(responseBody);
        }

        /// <summary>
        /// Deserialize the given response body.
        /// </summary>
        /// <returns>deserialized object.</returns>
        /// <param name="responseBody">Response body.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T DeserializeResponse<T>(string responseBody)
        {
            // Returns default(T) when the body is null-valued JSON such as "null"; malformed JSON
            // throws a JsonReaderException.
            return JsonConvert.DeserializeObject<T>(responseBody);
        }
    }
}
