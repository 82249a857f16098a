namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using Newtonsoft.Json;

    /// <summary>
    /// Json Data Access class that helps manipulating a JSon document.
    /// </summary>
    /// <typeparam name="T">Type of object to deserialize</typeparam>
    public class JsonDataAccess<T> where T : class
    {
        /// <summary>
        /// Deserializes a json string to an object.
        /// </summary>
        /// <param name="json">The json string.</param>
        /// <returns>A T object.</returns>
        public T DeserializeObject(string json)
        {
            // Json.NET returns null for the JSON literal null, and members absent from the text
            // keep their default values.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
