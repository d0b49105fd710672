// A caller's path through ClassLibraryShared's two Refit clients, against the server whose base
// address is the first argument (for example the stand-in in stubs/StubServer).
using ClassLibraryShared.Extensions;
using ClassLibraryShared.Interfaces;
using ClassLibraryShared.Models;
using Refit;

var tasks = RestService.For<ITaskAssignmentApi>(args[0]);
var certification = RestService.For<ICertificationApi>(args[0]);
var game = nameof(Game.Ghost);

await tasks.PostEnqueueAsync(game, new UserQueueDto { Server = "s1", Account = "alice", Password = "secret", Modes = ["daily"] });
await tasks.PostEnqueueAsync(game, new UserQueueDto { Server = "s1", Account = "bob", Password = "secret" });
Console.WriteLine($"Queue status: {(await tasks.GetStatusAsync(game)).Data}");
Console.WriteLine($"Next user: {(await tasks.GetUserAsync(game)).Data.ToFormatJsonStr()}");

await tasks.PingAsync("PC-01");
Console.WriteLine($"Computers: {(await tasks.GetComputersAsync()).Data.ToFormatJsonStr()}");
Console.WriteLine($"Server time: {DateTime.Parse((await certification.GetTimeAsync())!)}");

try
{
    await certification.GetCertificationAsync(game, "example-uuid", "example-cpu");
    Console.WriteLine("Certified");
}
catch (ApiException ex)
{
    Console.WriteLine($"Certification refused: {(int)ex.StatusCode} {ex.StatusCode}");
}
