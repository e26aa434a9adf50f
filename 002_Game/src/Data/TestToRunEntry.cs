/*
 * Holds one test-to-run record keyed by TestId; Type converts the TestType string through
 * Helpers.ParseEnum on each read, passing Normal as the fallback.
 */
namespace Game.Data
{
    public enum TestTypes
    {
        Normal = 0,
        Sequential,
        Parallel
    }

    public class TestToRunEntry : GameData<string>
    {
        public override string Id => TestId;

        public TestTypes Type => Helpers.ParseEnum<TestTypes>(TestType, TestTypes.Normal);

        public string TestId { get; set; } = string.Empty;

        public string TestType { get; set; } = string.Empty;
    }
}
