using System.Collections.Generic;

namespace Framework
{
	public static class ListExtensions
	{
		/// <summary>
		/// Adds the item at the end of the list.
		/// </summary>
		public static void Push<T>(this List<T> list, T item)
		{
			list.Add(item);
		}
	}
}
