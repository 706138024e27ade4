using System;
using ATL;

// Module: ATL's string data.
internal partial class Module
{
	// A string that is not locked is shared, one reference more; a locked one is copied.
	public static unsafe CStringData* CloneData(CStringData* data)
	{
		if (data->nRefs >= 0)
		{
			InterlockedIncrement(&data->nRefs);
			return data;
		}

		// The characters follow the header along with their terminating zero, so 3 characters need
		// the header plus 4 bytes.
		CStringData* copy = (CStringData*)malloc((uint)(sizeof(CStringData) + data->nDataLength + 1));
		if (copy == null)
		{
			ThrowOutOfMemory();
		}

		copy->pStringMgr = data->pStringMgr;
		copy->nDataLength = copy->nAllocLength = data->nDataLength;
		copy->nRefs = 1;
		Buffer.MemoryCopy(data + 1, copy + 1, data->nDataLength + 1, data->nDataLength + 1);
		return copy;
	}
}
