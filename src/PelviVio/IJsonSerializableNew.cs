namespace PelviVio {
    /// <summary>
    /// A type that writes itself as any kind of element, not only an object, and reads itself back
    /// from one; Context and JsonDateTime use a string primitive.
    /// </summary>
    public interface IJsonSerializableNew {
        void FromJsonElement(JsonElement element);

        JsonElement ToJsonElement();
    }
}
