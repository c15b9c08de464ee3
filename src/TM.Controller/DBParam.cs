using System;
using System.Collections.Generic;

namespace TM.Controller
{
    /// <summary>
    /// The named parameter values of a SQL statement
    /// </summary>
    public class DBParam
    {
        /// <summary>
        /// The parameters in the order they were added
        /// </summary>
        internal List<KeyValuePair<string, object>> Items { get; } = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Adds one named parameter value; a null value is sent as DBNull
        /// </summary>
        /// <param name="name">Parameter name, such as @FormID</param>
        /// <param name="value">Parameter value</param>
        public void Add(string name, object value)
        {
            Items.Add(new KeyValuePair<string, object>(name, value ?? DBNull.Value));
        }
    }
}
