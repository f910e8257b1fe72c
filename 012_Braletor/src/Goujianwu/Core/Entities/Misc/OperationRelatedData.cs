/*
 * Holds a single action string tied to an operation.
 */
using System;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Core.Entities.Misc
{
	public class OperationRelatedData
	{
		public string Action { get; set; }
	}
}
