using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit.Sdk;

/// <summary>
/// Fails a test when the engine stand-in logs an exception, or a "Can not found view" error,
/// while it runs (a player would have met a broken job even where the asserts hold).
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class CleanLogAttribute : BeforeAfterTestAttribute
{
	static readonly List<string> s_Faults = new List<string>();
	static bool s_Hooked;

	public override void Before(MethodInfo methodUnderTest)
	{
		lock (s_Faults)
		{
			if (!s_Hooked)
			{
				s_Hooked = true;
				Engine.LogReceived += (type, text) =>
				{
					if (type == LogType.Exception || text.StartsWith("Can not found view"))
						lock (s_Faults)
							s_Faults.Add(text);
				};
			}
			s_Faults.Clear();
		}
	}

	public override void After(MethodInfo methodUnderTest)
	{
		lock (s_Faults)
		{
			if (s_Faults.Count > 0)
				throw new Exception(s_Faults.Count + " fault(s) logged during the test, the first:\n" + s_Faults[0]);
		}
	}
}
