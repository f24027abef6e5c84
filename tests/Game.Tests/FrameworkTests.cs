using System.Collections;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void MsgHelperActionJoinsPluginAndAction()
    {
        Assert.Equal("Hotel:action_open", MsgHelper.Action("Hotel", "action_open"));
        Assert.Equal("Hotel:", MsgHelper.Action("Hotel", null));
    }
}
