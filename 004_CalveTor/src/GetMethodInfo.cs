/*
 * Resolves text such as Class.Method() to a value by creating Class from the executing assembly
 * and invoking a public parameterless method of that name; input that cannot be resolved is
 * returned unchanged.
 */
using System;
using System.Reflection;

namespace CalveTor
{
    public class GetMethodInfo
    {
        /// <summary>
        /// 获取工具面板方法值
        /// </summary>
        public static string GetToolsMethodValue(string toolsMethodInfo)
        {
            if (string.IsNullOrEmpty(toolsMethodInfo))
                return string.Empty;

            try
            {
                // "CalveTor.TimeParameter.Today()" splits into method "Today" and class
                // "CalveTor.TimeParameter"; text with no dot makes the next line's Substring
                // throw, and the catch returns the input.
                string methodName = toolsMethodInfo.Substring(toolsMethodInfo.LastIndexOf(".") + 1).Replace("()", "");
                string className = toolsMethodInfo.Substring(0, toolsMethodInfo.LastIndexOf("."));
                string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                object objMethod = System.Reflection.Assembly.Load(assemblyName).CreateInstance(className);
                if (objMethod == null)
                    return toolsMethodInfo;
                // The name lookup ignores case, and a result that is not a string comes back as
                // null through the as cast.
                MethodInfo methodInfo = typeof(TimeParameter).GetMethod(methodName, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                if (methodInfo != null)
                    return methodInfo.Invoke(objMethod, null) as string;
                else
                    return toolsMethodInfo;
            }
            catch
            {
                return toolsMethodInfo;
            }
        }
    }
}
