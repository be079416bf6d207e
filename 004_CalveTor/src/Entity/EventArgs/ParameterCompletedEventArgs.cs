/*
 * Event data that carries one StrReturnItem, which any handler can read or replace through
 * DefaultValue.
 */
using System;

namespace CalveTor.Entity.EventArgs
{
    public class ParameterCompletedEventArgs : System.EventArgs
    {
        private StrReturnItem defaultValue;

        public StrReturnItem DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
    }
}
