/*
 * Copies and mirrors directories, and reads and writes JSON files. The directory methods start one
 * Task.Run copy per file in a folder and await them together before moving on. JSON reads return
 * default instead of throwing when the file is missing, blank or malformed. JSON writes to the
 * same path string run one at a time under a semaphore held in a shared dictionary, and that entry
 * is removed once the lock is free.
 */
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ClassLibraryShared.Helpers
{
    public class FileHelper
    {
        private static readonly JsonSerializerOptions jsonSerializerOptions = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            WriteIndented = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, // 避免中文被轉義
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault
        };

        /// <summary>
        /// Keyed by the exact filePath string, so two spellings of the same file get separate
        /// semaphores and do not block each other.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> FileLocks = new();

        /// <summary>
        /// Copies only the files directly inside sourceDir and overwrites same-named files; any
        /// failed copy is rethrown by the awaited WhenAll.
        /// </summary>
        public static async Task CopyDirectoryFilesAsync(string sourceDir, string destinationDir)
        {
            Directory.CreateDirectory(destinationDir); // 確保目標資料夾存在

            List<Task> tasks = [];
            foreach (var file in Directory.GetFiles(sourceDir))
            {
                string destFile = Path.Combine(destinationDir, Path.GetFileName(file));
                tasks.Add(Task.Run(() => File.Copy(file, destFile, overwrite: true)));
            }

            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// A file is copied when it is absent at the destination or its source last-write time is
        /// later; files that exist only in the destination are left in place.
        /// </summary>
        public static async Task SyncDirectoryAsync(string sourceDir, string destinationDir,
            string[]? excludeDirs = null)
        {
            // Names are matched case-insensitively at every depth and not as paths, so excluding
            // "bin" skips both src/bin and src/a/bin.
            excludeDirs ??= [];

            Directory.CreateDirectory(destinationDir); // 確保目標資料夾存在

            List<Task> tasks = [];

            foreach (var file in Directory.GetFiles(sourceDir))
            {
                string fileName = Path.GetFileName(file);
                string destFile = Path.Combine(destinationDir, fileName);

                bool isNewFile = false;
                if (!File.Exists(destFile))
                {
                    isNewFile = true;
                }
                else if (File.GetLastWriteTime(file) > File.GetLastWriteTime(destFile))
                {
                    isNewFile = true;
                }

                if (isNewFile)
                {
                    tasks.Add(Task.Run(() => File.Copy(file, destFile, overwrite: true)));
                }
            }

            // All copies at this level finish before any subfolder is visited.
            await Task.WhenAll(tasks);

            // **遞迴同步子資料夾**
            foreach (var dir in Directory.GetDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(dir);
                if (!excludeDirs.Any(e => e.Equals(dirName, StringComparison.OrdinalIgnoreCase))) // 略過指定資料夾
                {
                    await SyncDirectoryAsync(dir, Path.Combine(destinationDir, dirName), excludeDirs);
                }
            }
        }

        public static async Task<string> ReadFromTxtFileAsync(string filePath)
        {
            return await File.ReadAllTextAsync(filePath);
        }

        /// <summary>
        /// Gives default(T) for a missing, blank or non-matching file; a cancellation during the
        /// read still throws because the read is outside the try.
        /// </summary>
        public static async Task<T?> ReadFromJsonFileAsync<T>(string filePath,
            CancellationToken cancellationToken = default)
        {
            if (!File.Exists(filePath))
            {
                return default;
            }

            var json = await File.ReadAllTextAsync(filePath, cancellationToken);
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }

            try
            {
                return JsonSerializer.Deserialize<T>(json, jsonSerializerOptions);
            }
            catch (JsonException)
            {
                return default;
            }
            catch (Exception ex)
            {
                // Any other deserializer failure is printed to the console and also yields
                // default.
                Console.WriteLine("Unexpected error reading JSON: " + ex.Message);
                return default;
            }
        }

        // 非同步寫入 JSON 檔案
        public static async Task WriteToJsonFileAsync(object data, string filePath,
            CancellationToken cancellationToken = default)
        {
            // **取得或建立對應的 SemaphoreSlim**
            var fileLock = FileLocks.GetOrAdd(filePath, _ => new SemaphoreSlim(1, 1));

            // WaitAsync gets no token, so cancellation affects only the write and not the wait for
            // the lock.
            await fileLock.WaitAsync(); // 確保寫入時不會被其他執行緒影響
            // If the last writer dropped this entry before we got in, put this lock back, or move
            // to the one another writer has put there meanwhile.
            while (FileLocks.GetOrAdd(filePath, fileLock) != fileLock)
            {
                fileLock.Release();
                fileLock = FileLocks.GetOrAdd(filePath, _ => new SemaphoreSlim(1, 1));
                await fileLock.WaitAsync();
            }
            try
            {
                var directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrWhiteSpace(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // WhenWritingDefault omits null, zero and false properties, so those are absent
                // from the written file.
                var json = JsonSerializer.Serialize(data, jsonSerializerOptions);
                await File.WriteAllTextAsync(filePath, json, cancellationToken);
            }
            finally
            {
                fileLock.Release(); // 釋放鎖定
                // **嘗試刪除不再使用的 `SemaphoreSlim`**
                if (fileLock.CurrentCount == 1 && fileLock.Wait(0))
                {
                    // The entry is dropped when the lock is free right after release, so the
                    // dictionary doesn't keep one semaphore for every path ever written. It is
                    // taken again for that, so no writer holds it while its entry goes.
                    FileLocks.TryRemove(new KeyValuePair<string, SemaphoreSlim>(filePath, fileLock));
                    // Returns the count taken by Wait(0), so a writer still waiting on this
                    // instance can enter; its while loop then finds the entry gone and puts this
                    // instance back.
                    fileLock.Release();
                }
            }
        }
    }
}
