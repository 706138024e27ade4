/*
 * Checks Module.CopyString on ATL string data built by hand. A count of 1 must end shared, with
 * the count raised to 2. A count of -1 must give a separate copy with the same text and count 1,
 * while the source stays at -1.
 */
using System.Runtime.InteropServices;
using ATL;
using Xunit;

public unsafe class StringTests
{
	// CString data as ATL lays it out: the header, then the characters.
	static CStringData* NewData(string text, int references)
	{
		var data = (CStringData*)Marshal.AllocHGlobal(sizeof(CStringData) + text.Length + 1);
		data->nDataLength = data->nAllocLength = text.Length;
		data->nRefs = references;
		// Copies the text with its terminating zero just past the header.
		Marshal.Copy(System.Text.Encoding.ASCII.GetBytes(text + "\0"), 0, (System.IntPtr)(data + 1), text.Length + 1);
		return data;
	}

	[Fact]
	public void CopyingAStringSharesItsData()
	{
		CStringData* data = NewData("M31", 1);
		CSimpleStringT source = new CSimpleStringT { m_pszData = (sbyte*)(data + 1) };
		CSimpleStringT target;
		Module.CopyString(&target, &source);
		Assert.True(target.m_pszData == source.m_pszData);
		Assert.Equal(2, data->nRefs);
	}

	[Fact]
	public void CopyingALockedStringGivesItsOwnCopy()
	{
		CStringData* data = NewData("M31", -1);
		CSimpleStringT source = new CSimpleStringT { m_pszData = (sbyte*)(data + 1) };
		CSimpleStringT target;
		Module.CopyString(&target, &source);
		Assert.False(target.m_pszData == source.m_pszData);
		Assert.Equal("M31", new string(target.m_pszData));
		Assert.Equal(1, ((CStringData*)target.m_pszData - 1)->nRefs);
		Assert.Equal(-1, data->nRefs);
	}
}
