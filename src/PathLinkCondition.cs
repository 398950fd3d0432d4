/*
 * Two link conditions, Random and OldPathBlocked; Random is the zero default.
 */
using System;

public enum PathLinkCondition
{
	Random,
	OldPathBlocked
}
