namespace PelviVio {
    /// <summary>
    /// A type that writes itself as a JSON object and reads itself back from one. Json.ParseFromElement,
    /// JsonObject.Get and JsonArray.AsTypeArray build such types with new and then call FromJsonObject.
    /// </summary>
    public interface IJsonSerializable {
        void FromJsonObject(JsonObject obj);

        JsonObject ToJsonObject();
    }
}
