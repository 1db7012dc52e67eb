using Xunit;

public class RailPointTests
{
	[Fact]
	public void ChkMatchesLengthWhileChkRNIgnoresIt()
	{
		RailPoint a = new RailPoint();
		a.Set(3, 2, 10.5f);
		RailPoint b = new RailPoint();
		b.Set(a);
		Assert.True(a.Chk(b));
		b.Set(3, 2, 11.0f);
		Assert.False(a.Chk(b));
		// Chk_RN ignores the length (10.5 against 11) but still fails once the second value
		// differs.
		Assert.True(a.Chk_RN(b));
		b.Set(3, 4, 10.5f);
		Assert.False(a.Chk_RN(b));
	}

	[Fact]
	public void UnsetPointIsNotEnabled()
	{
		RailPoint p = new RailPoint();
		Assert.False(p.IsEnable());
		p.Set(0, 0, 1.0f);
		Assert.True(p.IsEnable());
		p.Set(0, 0, 0.0f);
		Assert.False(p.IsEnable());
	}
}
