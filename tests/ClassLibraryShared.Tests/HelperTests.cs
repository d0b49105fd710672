/*
 * Runs the shared helpers against real temporary folders and fixed times. It covers JSON
 * formatting, FileHelper's copy, sync, text and JSON file methods, GameTimeChecker's time windows
 * and RandomHelper's alphabets. Write is the common setup step: it creates parent folders and can
 * set a file's write time, so the sync test controls which side counts as newer.
 */
using ClassLibraryShared.Extensions;
using ClassLibraryShared.Helpers;
using ClassLibraryShared.Models;

namespace ClassLibraryShared.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Returns the full path so callers can pass it straight to the helper under test. The time
        /// is set after writing, because the write itself would reset it.
        /// </summary>
        private static string Write(string dir, string relativePath, string text, DateTime? time = null)
        {
            var path = Path.Combine(dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, text);
            if (time is not null) File.SetLastWriteTime(path, time.Value);
            return path;
        }

        [Fact]
        public void ToFormatJsonStr_WritesCamelCaseIndentedWithNullsAndUnescapedChinese()
        {
            var json = new UpdateUserRequest { Name = "張三", Level = 5 }.ToFormatJsonStr();

            // The newline and two leading spaces show indentation, and the name appearing
            // unescaped shows that Chinese characters are not turned into escape sequences.
            Assert.Contains("\n  \"name\": \"張三\",", json);
            Assert.Contains("\"level\": 5", json);
            // SilverTicket is unset yet is still written as null, unlike the JSON file writer
            // tested below, which leaves out default values.
            Assert.Contains("\"silverTicket\": null", json);
        }

        [Fact]
        public async Task CopyDirectoryFilesAsync_CopiesAndOverwritesTopLevelFilesOnly()
        {
            var source = Directory.CreateTempSubdirectory().FullName;
            var destination = Directory.CreateTempSubdirectory().FullName;
            Write(source, "a.txt", "new");
            // A file in a subfolder checks that the copy does not recurse: the destination must
            // end up with no sub folder.
            Write(source, "sub/b.txt", "b");
            Write(destination, "a.txt", "old");

            await FileHelper.CopyDirectoryFilesAsync(source, destination);

            Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(destination, "sub")));
        }

        [Fact]
        public async Task SyncDirectoryAsync_CopiesMissingAndNewerFilesAndSkipsExcludedFolders()
        {
            var source = Directory.CreateTempSubdirectory().FullName;
            var destination = Path.Combine(Directory.CreateTempSubdirectory().FullName, "out");
            // Only the order of these two dates matters. newer.txt is newer in the source,
            // older.txt is newer in the destination and same.txt has equal times, and only the
            // first of these three may be copied over.
            var early = new DateTime(2025, 1, 1);
            var late = new DateTime(2025, 6, 1);
            Write(source, "missing.txt", "source");
            Write(source, "newer.txt", "source", late);
            Write(destination, "newer.txt", "destination", early);
            Write(source, "older.txt", "source", early);
            Write(destination, "older.txt", "destination", late);
            Write(source, "same.txt", "source", early);
            Write(destination, "same.txt", "destination", early);
            Write(source, "Sub/deep.txt", "source");
            Write(source, "Cache/top.txt", "source");
            Write(source, "Sub/CACHE/nested.txt", "source");

            // The excluded name differs in case from both Cache at the top and CACHE under Sub,
            // yet both must be skipped, while Sub and its other files are still copied.
            await FileHelper.SyncDirectoryAsync(source, destination, ["cache"]);

            string Read(string name) => File.ReadAllText(Path.Combine(destination, name));
            Assert.Equal("source", Read("missing.txt"));
            Assert.Equal("source", Read("newer.txt"));
            Assert.Equal("destination", Read("older.txt"));
            Assert.Equal("destination", Read("same.txt"));
            Assert.Equal("source", Read("Sub/deep.txt"));
            Assert.False(Directory.Exists(Path.Combine(destination, "Cache")));
            Assert.False(Directory.Exists(Path.Combine(destination, "Sub", "CACHE")));
        }

        [Fact]
        public async Task ReadFromTxtFileAsync_ReturnsTheWholeText()
        {
            var path = Write(Directory.CreateTempSubdirectory().FullName, "a.txt", "第一行\nsecond");

            Assert.Equal("第一行\nsecond", await FileHelper.ReadFromTxtFileAsync(path));
        }

        [Fact]
        public async Task WriteToJsonFileAsync_RoundTripsIntoNewFolderWithoutDefaultValues()
        {
            // The new folder does not exist yet, so the write must create it.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "new", "user.json");

            // Id 0 and the unset Level are default values, so neither may appear in the file;
            // CreatedAt is compared after the round trip to show it survives.
            var user = new User { Id = 0, Name = "李四", Server = "s1", Account = "a", Password = "p", Silver = 7 };

            await FileHelper.WriteToJsonFileAsync(user, path);
            var read = await FileHelper.ReadFromJsonFileAsync<User>(path);

            var text = File.ReadAllText(path);
            Assert.Contains("\"name\": \"李四\"", text);
            Assert.DoesNotContain("\"id\"", text);
            Assert.DoesNotContain("level", text);
            Assert.Equal(("李四", "a", 7L, user.CreatedAt), (read!.Name, read.Account, read.Silver, read.CreatedAt));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("  \n")]
        [InlineData("{\"name\": ")]
        public async Task ReadFromJsonFileAsync_GivesDefaultForMissingBlankOrInvalidFile(string? content)
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            // A null content stands for a file that was never written. The other two cases are
            // whitespace only and cut-off JSON, and all three must give null instead of throwing.
            var path = content is null ? Path.Combine(dir, "none.json") : Write(dir, "a.json", content);

            Assert.Null(await FileHelper.ReadFromJsonFileAsync<UpdateUserRequest>(path));
        }

        // 2026-12-14 is a Monday, 2026-12-15 a Tuesday.
        [Theory]
        [InlineData("采薇", "2026-12-15 09:30", true)]
        [InlineData("采薇", "2026-12-15 10:00", false)]
        [InlineData("采薇", "2026-12-15 23:45", true)]
        [InlineData("采薇", "2026-12-16 00:40", false)]
        [InlineData("采薇", "2026-12-19 00:30", true)]
        [InlineData("關寧校廠", "2026-12-14 12:00", true)]
        [InlineData("關寧校廠", "2026-12-14 13:00", false)]
        [InlineData("關寧校廠", "2026-12-14 20:59", true)]
        [InlineData("關寧校廠", "2026-12-14 21:00", false)]
        [InlineData("關寧校廠", "2026-12-15 12:00", false)]
        [InlineData("關寧校廠", "2026-12-17 20:00", false)]
        [InlineData("吉星高照", "2026-12-18 22:59", true)]
        [InlineData("吉星高照", "2026-12-18 23:00", false)]
        [InlineData("吉星高照", "2026-12-14 10:30", true)]
        [InlineData("吉星高照", "2026-12-19 22:30", false)]
        public void GameTimeChecker_OpensEachWindowAtItsBoundaries(string name, string time, bool expected)
        {
            var now = DateTime.Parse(time);
            // The cases pin the window edges with neighbouring times, such as 20:59 open and 21:00
            // closed on Monday for 關寧校廠, or 22:59 open and 23:00 closed on Friday for 吉星高照. The
            // same hour on another day, such as Tuesday 12:00, checks the weekday rule.
            var actual = name switch
            {
                "采薇" => GameTimeChecker.IsNowIn采薇Time(now),
                "關寧校廠" => GameTimeChecker.IsNowIn關寧校廠Time(now),
                _ => GameTimeChecker.IsNowIn吉星高照Time(now)
            };

            Assert.Equal(expected, actual);
        }

        [Fact]
        public void RandomHelper_DrawsTheRequestedLengthFromEachAlphabet()
        {
            (Func<int, string> make, string alphabet)[] cases =
            [
                (RandomHelper.GetRandomNumber, "0123456789"),
                (RandomHelper.GetRandomString, "abcdefghijklmnopqrstuvwxyz0123456789"),
                (RandomHelper.GetRandomHex, "0123456789ABCDEF")
            ];

            foreach (var (make, alphabet) in cases)
            {
                // With 2000 characters, every symbol of even the 36-character alphabet is all but
                // certain to appear, which the distinct count below requires.
                var text = make(2000);
                Assert.Equal(2000, text.Length);
                Assert.All(text, c => Assert.Contains(c, alphabet));
                Assert.Equal(alphabet.Length, text.Distinct().Count());
                // For each generator, a zero length gives an empty string and a negative length
                // throws.
                Assert.Equal("", make(0));
                Assert.Throws<ArgumentOutOfRangeException>(() => make(-1));
            }
        }
    }
}
