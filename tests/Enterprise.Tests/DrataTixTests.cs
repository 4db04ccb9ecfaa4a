using Xunit;

namespace Enterprise.Tests
{
    public class DrataTixProfileTests
    {
        [Fact]
        public void ProfileLibraryCreatesTheDefaultAndAddsCopiesMatchesCombinesAndRemoves()
        {
            using (ExampleProcess example = new ExampleProcess())
            {
                string output = example.Run("profiles " + example.Folder);

                Assert.Contains("(empty): Default ANSI ICL", output);
                Assert.Contains("reloaded: ", output);
                Assert.Contains("copy is ANSIConfig with key <4711< :011000015: +<", output);
                Assert.Contains("password after reload: same", output);
                Assert.Contains("'<4711< :011000015: 123456789<': True, '<4712< :011000015: 123456789<': False", output);
                Assert.Contains("can combine with its copy: True", output);
                Assert.Contains("can combine once the copy allows adjustments: False", output);
                Assert.Contains("exported: True", output);
                Assert.Contains("password round trip: deposit-pw", output);
                Assert.Contains("after remove: Default ANSI ICL; files Default ANSI ICL.xml", output);
            }
        }
    }
}
