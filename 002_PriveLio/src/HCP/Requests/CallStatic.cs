/*
 * Calls a public static method chosen by the type and method names in the request data, passing
 * arguments from the keys p1, p2 and so on, and replies with the result's text.
 */
using System;
using System.Linq;
using System.Reflection;
using HCP.Responses;
using HCP.SimpleJSON;
using UnityEngine;

namespace HCP.Requests
{
    public class CallStatic : JobRequest
    {
        public CallStatic(JSONClass json) : base(json) { }

        public string Class
        {
            get { return Data["class"]; }
        }

        public string Method
        {
            get { return Data["method"]; }
        }

        public override JobResponse Process()
        {
            // Type.GetType finds a bare type name only in the calling assembly or mscorlib; other
            // types need an assembly-qualified name.
            Type type = Type.GetType(Class);
            Debugger.Assert(type != null, "type not found : " + Class);
            MethodInfo method = type.GetMethod(Method);
            Debugger.Assert(method != null, "method not found : " + Method);
            
            ParameterInfo[] paramInfos = method.GetParameters();
            object[] parameters = new object[paramInfos.Length];
            
            for (int paramIndex = 0 ; paramIndex < paramInfos.Length; paramIndex++)
            {
                // The first parameter reads "p1" and the second reads "p2"; only string parameters
                // receive the text, and all others get null.
                string key = string.Concat("p", paramIndex+1);
                string argument = Data[key];
                ParameterInfo paramInfo = paramInfos[paramIndex];

                if (paramInfo.ParameterType == typeof(string))
                {
                    parameters[paramIndex] = argument;
                }
                else
                {
                    parameters[paramIndex] = null;
                }
            }

            var result = method.Invoke(null, parameters);

            // A void method or a null result gives an empty response.
            if (result != null)
            {
                return new StringResponse(result.ToString());
            }
            else
            {
                return new StringResponse();
            }
        }
    }
}
