/*
 * A serializable name and value pair with a selected flag. It also holds an optional list of child
 * pairs, so pairs can be nested.
 */
using System;
using System.Collections.Generic;
using EmCore;

namespace CalveTor.Entity
{
    [Serializable]
    public class NameValue
    {
        private string name;
        private string value;
        private bool selected;

        public NameValue()
        { 
        }

        public NameValue(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Returns JSONHelper's serialization of this object rather than Name, so a list that shows
        /// items through ToString displays that text and not the plain name.
        /// </summary>
        public override string ToString()
        {
            return JSONHelper.SerializeObject(this);
        }
        
        /// <summary>
        /// Null until a caller assigns a list; the class never creates one.
        /// </summary>
        private List<NameValue> nameValues;

        public List<NameValue> NameValues
        {
            get { return nameValues; }
            set { nameValues = value; }
        }
    }
}
