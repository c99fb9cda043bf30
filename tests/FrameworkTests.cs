/*
 * Checks that a MessageDispatcher listener which removes itself during a send does not stop the
 * later listener hearing that send, and that it hears no later send.
 */
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void AListenerThatRemovesItselfDuringASendLetsTheOthersHearIt()
    {
        var heard = new List<string>();
        MessageHandler first = null;
        first = message => { heard.Add("first"); MessageDispatcher.RemoveListener("FRAMEWORK_TEST", first); };
        MessageHandler second = message => heard.Add("second");
        MessageDispatcher.AddListener("FRAMEWORK_TEST", first);
        MessageDispatcher.AddListener("FRAMEWORK_TEST", second);

        MessageDispatcher.SendMessage("FRAMEWORK_TEST");
        MessageDispatcher.SendMessage("FRAMEWORK_TEST");

        Assert.Equal(new[] { "first", "second", "second" }, heard);
        // The second listener is taken off so the shared dispatcher keeps nothing from this test.
        MessageDispatcher.RemoveListener("FRAMEWORK_TEST", second);
    }
}
