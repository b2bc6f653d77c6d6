/*
 * Raise helpers call a handler only when it is non-null, so raising an event with no subscribers
 * does nothing. The plain overload passes EventArgs.Empty.
 */
using System;

public static class EventHandlerExtensions  
{
	public static void Raise(this EventHandler handler, object sender)
	{
		if(handler != null)
		{
			handler(sender, System.EventArgs.Empty);
		}
	}

	public static void Raise<T>(this EventHandler<EventArgs<T>> handler, object sender, EventArgs<T> args)
	{
		if(handler != null)
		{
			handler(sender, args);
		}
	}

	public static void Raise(this EventHandler<LineEventArgs> handler, object sender, LineEventArgs args)
	{
		if(handler != null)
		{
			handler(sender, args);
		}
	}
}
