using System;
using ATL;

// Module: ATL's string data.
internal partial class Module
{
	public static unsafe CStringData* ff(CStringData* data)
	{
		return data;
	}
}
