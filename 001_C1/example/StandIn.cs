using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace StandInHost
{
	/// <summary>
	/// Stand-in for one of Visual Studio's automation objects (an EnvDTE or Office command-bar
	/// interface): a RealProxy over the interface that answers only the members given to it, by
	/// name ("get_Name", "AddControl", ...); any other member throws NotSupportedException.
	/// </summary>
	public class StandIn : RealProxy
	{
		private readonly Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>();

		private StandIn(Type type) : base(type)
		{
		}

		/// <summary>A new stand-in of interface T; pairs are member name, then Func&lt;object[], object&gt;.</summary>
		public static T Of<T>(params object[] pairs)
		{
			StandIn proxy = new StandIn(typeof(T));
			for (int i = 0; i < pairs.Length; i += 2)
				proxy.answers.Add((string)pairs[i], (Func<object[], object>)pairs[i + 1]);
			return (T)proxy.GetTransparentProxy();
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			Func<object[], object> answer;
			if (!answers.TryGetValue(call.MethodName, out answer))
				return new ReturnMessage(new NotSupportedException("The stand-in " + GetProxiedType().Name + " does not answer " + call.MethodName), call);
			object[] args = call.Args;
			try
			{
				object result = answer(args);
				return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
			}
			catch (Exception e)
			{
				return new ReturnMessage(e, call);
			}
		}
	}
}
