namespace cyroRel.Common.Tests;

public class PathReducerTests
{
    [Fact]
    public void Reducing_the_path_of_an_existing_file_leaves_the_file_and_its_content()
    {
        var directory = Directory.CreateTempSubdirectory("path-reducer-").FullName;
        try
        {
            var path = Path.Combine(directory, "report.txt");
            File.WriteAllText(path, "quarterly figures");

            var reduced = new PathReducer().ReducePath(FileDetails.Create(directory, "report.txt"));

            Assert.Equal(path, reduced);
            Assert.Equal("quarterly figures", File.ReadAllText(path));
        }
        finally
        {
            Directory.Delete(directory, true);
        }
    }
}
