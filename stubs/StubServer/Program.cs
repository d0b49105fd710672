// Stand-in for the two servers that ClassLibraryShared's Refit clients call: the task-assignment
// back end (ITaskAssignmentApi) and the certification server (ICertificationApi). It keeps its
// state in memory only. The certification server is a licence server, so the look-up always
// answers 403 Forbidden.
using ClassLibraryShared.Models;

// Serves the routes of both Refit clients from one minimal web app. Queues, users, events,
// computers and error reports live in plain collections, and every handler that touches them does
// so under the single gate lock. Each queue route goes through OnQueue. Enqueueing also registers
// each DTO as a User, and a DTO whose Id is 0 gets the highest known user id plus one (1 when
// there are none). The event and patch routes need that entry, since both answer 404 for an id
// that was never queued.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var gate = new object();
var queues = new Dictionary<string, List<UserQueueDto>>();
var suspended = new HashSet<string>();
var users = new Dictionary<int, User>();
var events = new List<(int UserId, EventAction Event)>();
var computers = new List<Computer>();
var errors = new List<string>();

IResult Done(string line)
{
    Console.WriteLine(line);
    return Results.Ok();
}

// Runs the action on the game's queue under the lock; a game that is not a Game name answers 400.
IResult OnQueue(string game, Func<List<UserQueueDto>, IResult> action)
{
    if (!Enum.IsDefined(typeof(Game), game)) return Results.BadRequest($"Unknown game: {game}");
    lock (gate)
    {
        if (!queues.TryGetValue(game, out var queue)) queues[game] = queue = [];
        return action(queue);
    }
}

IResult Enqueue(string game, List<UserQueueDto> dtos, bool atFront) => OnQueue(game, queue =>
{
    foreach (var dto in dtos)
    {
        if (dto.Id == 0) dto.Id = users.Keys.DefaultIfEmpty().Max() + 1;
        users.TryAdd(dto.Id, new User { Id = dto.Id, Server = dto.Server, Account = dto.Account, Password = dto.Password });
    }
    queue.InsertRange(atFront ? 0 : queue.Count, dtos);
    return Done($"{game}: {(atFront ? "put first" : "enqueued")} {string.Join(", ", dtos.Select(d => $"#{d.Id} {d.Account}"))}; {queue.Count} in queue");
});

app.MapPost("/api/Users/Queues", (string game, UserQueueDto dto) => Enqueue(game, [dto], false));
app.MapPost("/api/Users/Queues/Batch", (string game, List<UserQueueDto> dtos) => Enqueue(game, dtos, false));
app.MapPost("/api/Users/Queues/Priority", (string game, List<UserQueueDto> dtos) => Enqueue(game, dtos, true));

app.MapGet("/api/Users/Queues", (string game) => OnQueue(game, queue =>
{
    var reason = suspended.Contains(game) ? "Queue is suspended" : queue.Count == 0 ? "Queue is empty" : null;
    if (reason is not null) return Results.Ok(new ApiResponse<UserQueueDto?> { Data = null, Message = reason });
    var dto = queue[0];
    queue.RemoveAt(0);
    Console.WriteLine($"{game}: took #{dto.Id} {dto.Account}; {queue.Count} in queue");
    return Results.Ok(new ApiResponse<UserQueueDto?> { Data = dto, Message = "OK" });
}));

app.MapGet("/api/Users/Queues/Status", (string game) => OnQueue(game, queue =>
{
    var status = suspended.Contains(game) ? UserServiceStatus.IsSuspend
        : queue.Count == 0 ? UserServiceStatus.Complete : UserServiceStatus.Success;
    return Results.Ok(new ApiResponse<UserServiceStatus> { Data = status, Message = $"{queue.Count} in queue" });
}));

app.MapDelete("/api/Users/Queues/All", (string game) => OnQueue(game, queue =>
{
    queue.Clear();
    return Done($"{game}: queue emptied");
}));
app.MapPut("/api/Users/Queues/Suspend", (string game) => OnQueue(game, _ =>
{
    suspended.Add(game);
    return Done($"{game}: queue suspended");
}));
app.MapPut("/api/Users/Queues/UnSuspend", (string game) => OnQueue(game, _ =>
{
    suspended.Remove(game);
    return Done($"{game}: queue resumed");
}));

app.MapPost("/api/Computers/{code}/ping", (string code) =>
{
    lock (gate)
    {
        var computer = computers.Find(c => c.Code == code);
        if (computer is null)
        {
            computer = new Computer { Id = computers.Select(c => c.Id).DefaultIfEmpty().Max() + 1, Code = code };
            computers.Add(computer);
        }
        computer.LastWorkingTime = DateTime.Now;
        return Done($"computer #{computer.Id} {code} pinged");
    }
});
app.MapGet("/api/Computers", () =>
{
    lock (gate) return Results.Ok(new ApiResponse<List<Computer>> { Data = [.. computers], Message = "OK" });
});
app.MapDelete("/api/Computers/{code}", (string code) =>
{
    lock (gate) return computers.RemoveAll(c => c.Code == code) == 0 ? Results.NotFound() : Done($"computer {code} removed");
});

app.MapPost("/api/Errors", async (HttpRequest request) =>
{
    var error = await new StreamReader(request.Body).ReadToEndAsync();
    lock (gate) errors.Add(error);
    return Done($"error reported: {error}");
});

app.MapPost("/api/Users/{id}/Events", (int id, UserEventRequest request) =>
{
    lock (gate)
    {
        if (!users.ContainsKey(id)) return Results.NotFound();
        events.Add((id, request.Event));
        return Done($"user #{id}: event {request.Event}");
    }
});

app.MapPatch("/api/Users/{id}", (int id, UpdateUserRequest request) =>
{
    lock (gate)
    {
        if (!users.TryGetValue(id, out var user)) return Results.NotFound();
        user.Name = request.Name ?? user.Name;
        user.Level = request.Level ?? user.Level;
        user.SilverTicket = request.SilverTicket ?? user.SilverTicket;
        user.Silver = request.Silver ?? user.Silver;
        user.Ingot = request.Ingot ?? user.Ingot;
        user.UpdatedAt = DateTime.Now;
        Console.WriteLine($"user #{id} updated");
        return Results.Ok(new ApiResponse<User> { Data = user, Message = "OK" });
    }
});

app.MapPost("/api/Files/upload", async (IFormFile file) =>
{
    var name = Path.GetFileName(file.FileName);
    var folder = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "uploads"));
    await using (var stream = File.Create(Path.Combine(folder.FullName, name))) await file.CopyToAsync(stream);
    Console.WriteLine($"file saved: {name}");
    return Results.Ok(new ApiResponse<string> { Data = name, Message = "OK" });
}).DisableAntiforgery();

app.MapGet("/api/Time", () => Results.Text(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
app.MapGet("/api/{game}", () => Results.StatusCode(StatusCodes.Status403Forbidden));

app.Run();
