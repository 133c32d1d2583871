/*
 * Drives one scripted Play session through About and back, then Escape, checking each menu and
 * that the runner ends and logs Quit.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartScriptShowsTheMainMenuThenAboutThenQuits()
	{
		using Play p = new Play();
		p.Do("wait 2");
		Assert.Equal("MainMenu", p.Menu());
		p.Do("press About; wait 1");
		Assert.Equal("About", p.Menu());
		// Needs a quoted UID with exactly five uppercase hex digits.
		Assert.Matches("\"UID:[0-9A-F]{5}\"", p.Line("texts"));
		p.Do("press MainMenu; wait 1");
		Assert.Equal("MainMenu", p.Menu());
		p.Do("key Escape; wait 1");
		Assert.True(p.Runner.Ended);
		Assert.Contains("[Quit]", p.Log.ToString());
	}
}
