/*
 * Event data carrying one item of type T, settable after creation.
 */
using System;

using Microsoft.Win32;

namespace Ixvetra
{
	public class SetEventArgs<T> : EventArgs
	{
		public T Item { get; set; }
		public SetEventArgs(T item) : base()
		{
			this.Item = item;
		}
	}
}
