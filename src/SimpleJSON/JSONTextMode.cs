/*
 * Two JSON text modes, Compact valued 0 and Indent valued 1.
 */
using System.Runtime.CompilerServices;

namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
