// A plain stand-in for the array of the engine's script runtime, which these machines lack.
namespace UnityScript.Lang
{
	public class Array : System.Collections.Generic.List<object> {
		public int length { get { return Count; } }
		public void Push (object item) { Add(item); }
	}
}
