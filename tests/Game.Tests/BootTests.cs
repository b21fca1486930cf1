public class BootTests
{
	[Fact]
	public void FirstRunAsksTheBirthdayThenOpensTheBasicTutorial()
	{
		using (var run = new HostRun())
		{
			string output = run.Play("2000-01-01");
			Assert.Contains("[BdayPicker]", output);
			Assert.Contains("[BasicTutorialScene]", output);
		}
	}
}
