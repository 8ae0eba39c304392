/*
 * Marker attribute that applies only to fields and carries no data.
 */
using System;

namespace IxveVel.Public {
	[AttributeUsage(AttributeTargets.Field)]
	public class DoNotPersistAttribute : Attribute {
		public DoNotPersistAttribute() {
		}
	}
}
