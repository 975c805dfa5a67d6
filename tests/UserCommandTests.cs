/*
 * Tests that UserCommand runs its action with the parameter and answers CanExecute from its
 * predicate. With a null action and no predicate, Execute does nothing and CanExecute answers
 * true.
 */
using Alnotor.Infrastructure.Forms.WPFControls;
using Xunit;

namespace Alnotor.Tests
{
    public class UserCommandTests
    {
        [Fact]
        public void Command_RunsActionAndAnswersFromPredicate()
        {
            object got = null;
            var command = new UserCommand(p => got = p, p => (int)p > 0);
            command.Execute(5);
            Assert.Equal(5, got);
            Assert.True(command.CanExecute(1));
            Assert.False(command.CanExecute(0));

            var plain = new UserCommand(null);
            plain.Execute(1);
            Assert.True(plain.CanExecute(null));
        }
    }
}
