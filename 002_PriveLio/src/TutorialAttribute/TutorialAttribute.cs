/*
 * Attributes that tag tutorial methods (RunAt) and properties (ActiveAt) with step numbers; each
 * can be applied several times for several steps.
 */
using UnityEngine;
using System;

namespace TutorialAttribute {
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
		public class RunAt : Attribute {
		public int step;
		public RunAt(int step) {
			this.step = step;
		}
	}
	
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class ActiveAt : Attribute {
		public int step;
		public ActiveAt(int step) {
			this.step = step;
		}
	}
}
