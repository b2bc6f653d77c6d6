/*
 * Wraps a single value of type T as event arguments, exposed through Data.
 */
using System;

public class EventArgs<T> : EventArgs
{
	public EventArgs (T data)
	{
		this.Data = data;
	}
	
	public T Data { get; private set; }
}
