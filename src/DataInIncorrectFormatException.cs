/*
 * Exception for data in an incorrect format; each of its three constructors passes its arguments
 * unchanged to BaseException.
 */
using System;

[Serializable]
public class DataInIncorrectFormatException : BaseException
{
    public DataInIncorrectFormatException() : base() {}
    public DataInIncorrectFormatException(string message) : base(message) { }
    public DataInIncorrectFormatException(string message, Exception inner) : base(message, inner) { }
}
