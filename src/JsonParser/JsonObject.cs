using System;
using System.Collections;

namespace JsonParser
{
    #region JsonObject Class

    /// <summary>
    /// An object to contain a json object
    /// </summary>
    public class JsonObject
    {

        /* enums */
        public enum Types { Hashtable, ArrayList, String, Double, Boolean };

        /// <summary>
        /// Handles the data that the json object holds in an object handler
        /// </summary>
        private object data;

        /// <summary>
        /// A constructor for the json object
        /// </summary>
        /// <param name="JsonData">A JSON data conatining an object, In which will be interpreted as thata json object</param>
        public JsonObject(object JsonData)
        {
            // Throws on null or on any type that is not accepted.
            this.GetInput(JsonData);
        }

        /// <summary>
        /// Gets the object you give it, and determines if it's an acceptable object to handle
        /// </summary>
        /// <param name="input">An object that should be handled</param>
        private void GetInput(object input)
        {
            /* this int represents how many values where returned true */
            int ltt = 0;

            /* throw this exception if jsobObject is non-accessable */
            if (input == null) { throw new NullReferenceException(); }

            /* check if its a jsonObject */
            if (input is JsonObject) { this.GetInput(((JsonObject)input).ToObject()); return; }

            // Data is accepted if it matches at least one of these types. A boxed int matches
            // none, so it is rejected.
            ltt += Convert.ToInt32(input is JsonTable);
            ltt += Convert.ToInt32(input is ArrayList);
            ltt += Convert.ToInt32(input is string);
            ltt += Convert.ToInt32(input is double);
            ltt += Convert.ToInt32(input is bool);

            // InvalidCastException is thrown when no accepted type matched.
            if (ltt <= 0) { throw new InvalidCastException(); }

            this.data = input;
        }

        /// <summary>
        /// Turns the Json object to an object which then can be casted to a type, and extract the value out of it
        /// </summary>
        /// <returns>Gets this json object data out of the object handler</returns>
        public object ToObject() { return this.data; }

        /// <summary>
        /// Gets the value as an double
        /// </summary>
        /// <returns>returns the value as a double</returns>
        public double ToDouble() { return Convert.ToDouble(this.data); }

        /// <summary>
        /// Gets the value as a boolean
        /// </summary>
        /// <returns>returns the value as a boolean</returns>
        public bool ToBoolean() { return Convert.ToBoolean(this.data); }

        /// <summary>
        /// gets the value as a JSON table
        /// </summary>
        public JsonTable ToTable() { return (JsonTable)this.data; }

        /// <summary>
        /// gets the value as an array
        /// </summary>
        public JsonArray ToArray() { return (JsonArray)this.data; }

        /// <summary>
        /// Gets the value as a string
        /// </summary>
        /// <returns>returns the value as a string</returns>
        public override string ToString() { return this.data.ToString(); }


        /// <summary>
        /// Gets the type in which the json object was casted to
        /// </summary>
        /// <returns>Gives you the type of the json object</returns>
        public Type GetType() { return this.data.GetType(); }

        /// <summary>
        /// Gets the real type of the object
        /// </summary>
        /// <returns>returns a JsonObject type that corresponds to the actual object type encapsilated wthin this calss</returns>
        public Types GetRealType()
        {

            // The checks run in order, and any data that matches none of the first four reports
            // String.
            if (this.data is Hashtable) { return Types.Hashtable; }
            if (this.data is ArrayList) { return Types.ArrayList; }
            if (this.data is double) { return Types.Double; }
            if (this.data is bool) { return Types.Boolean; }
            return Types.String;

        }

    }

    #endregion
}
