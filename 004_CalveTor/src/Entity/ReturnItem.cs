/*
 * Two result holders that pair a method name with a value. ReturnItem keeps the value as any
 * object, and StrReturnItem keeps it as a string.
 */
namespace CalveTor.Entity
{
    public class ReturnItem
    {
        private string methodName;

        public string MethodName
        {
            get { return methodName; }
            set { methodName = value; }
        }
        /// <summary>
        /// A value-type result is boxed when it is stored here.
        /// </summary>
        private object value;

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    public class StrReturnItem
    {
        private string methodName;

        public string MethodName
        {
            get { return methodName; }
            set { methodName = value; }
        }
        private string value;

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
