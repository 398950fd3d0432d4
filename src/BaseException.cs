/*
 * Exception type that only adds the standard constructors and an ErrorMessage property that
 * returns the inherited Message text.
 */
using System;
using UnityEngine;

public class BaseException : Exception
{
	public BaseException()
	{
	}
	
    public BaseException(string message)
		: base(message)
    {
    }

    public BaseException(string message, Exception inner)
		: base(message, inner)
    {
    }
	
	public string ErrorMessage {
		get {
			return this.Message;
		}
	}
}
