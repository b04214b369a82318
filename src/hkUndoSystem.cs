/*
 * Undo groups: the changes recorded between BeginGroup and EndGroup form one named step, and Undo
 * reverts the newest step, newest change first. Changes made outside a group are not recorded.
 */
using System;
using System.Collections.Generic;

namespace LanroRen
{
	public static class hkUndoSystem
	{
		static List<Action> s_group;
		static readonly Stack<KeyValuePair<string, List<Action>>> s_steps = new Stack<KeyValuePair<string, List<Action>>>();

		// raised after an undo, so that panels can refresh the nodes it changed
		public static event Action Undone;

		public static void BeginGroup( string name ) { s_group = new List<Action>(); }

		public static void EndGroup( string name )
		{
			s_steps.Push( new KeyValuePair<string, List<Action>>( name, s_group ) );
			s_group = null;
		}

		internal static void Record( Action undo ) { if ( s_group != null ) s_group.Add( undo ); }

		// returns the name of the step undone, or null when there is none
		public static string Undo()
		{
			if ( s_steps.Count == 0 ) return null;
			KeyValuePair<string, List<Action>> step = s_steps.Pop();
			for ( int i = step.Value.Count - 1; i >= 0; i-- ) step.Value[i]();
			Undone?.Invoke();
			return step.Key;
		}
	}
}
