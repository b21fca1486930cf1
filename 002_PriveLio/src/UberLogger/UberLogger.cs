/*
 * Two empty attributes, allowed only on methods, mark methods by presence alone.
 */
using System;

namespace UberLogger {

	[AttributeUsage (AttributeTargets.Method)]
	public class StackTraceIgnore : Attribute {
	}

	[AttributeUsage (AttributeTargets.Method)]
	public class LogUnityOnly : Attribute {
	}
}
