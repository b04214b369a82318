/*
 * Delivers message strings to every receiver, in the order they were added.
 */
using System.Collections.Generic;

namespace LanroRen
{
	public static class hkMessagePump
	{
		public delegate object Callback( object sender, string message, object parm1, object parm2, object parm3 );

		static readonly List<Callback> s_receivers = new List<Callback>();

		public static void AddReceiver( Callback receiver ) { s_receivers.Add( receiver ); }

		public static void Send( object sender, string message )
		{
			foreach ( Callback receiver in s_receivers.ToArray() ) receiver( sender, message, null, null, null );
		}
	}
}
