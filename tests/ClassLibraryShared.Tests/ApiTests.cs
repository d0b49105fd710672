/*
 * Checks, without any network, that the ITaskAssignmentApi and ICertificationApi Refit clients
 * build the expected requests and read the answers. Each test hands Client its own
 * RecordingHandler, which logs every request and replies with a canned body and status. The test
 * then calls client methods and asserts on that log and on the deserialized result. No state is
 * shared between tests, because every test creates a new handler.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using ClassLibraryShared.Interfaces;
using ClassLibraryShared.Models;
using Refit;

namespace ClassLibraryShared.Tests
{
    public class ApiTests
    {
        /// <summary>
        /// Records each request as "METHOD path?query" with its body, and answers with a fixed JSON body.
        /// </summary>
        private class RecordingHandler(string answer = "{}", HttpStatusCode status = HttpStatusCode.OK)
            : HttpMessageHandler
        {
            /// <summary>
            /// Filled in call order, so a test can compare the whole sequence at once; Body and
            /// ContentType are null when the request carries no content.
            /// </summary>
            public List<(string Request, string? Body, string? ContentType)> Calls { get; } = [];

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
                CancellationToken cancellationToken)
            {
                // PathAndQuery drops the scheme and host, so the logged text does not depend on
                // the base address set in Client.
                Calls.Add(($"{request.Method} {request.RequestUri!.PathAndQuery}",
                    request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken),
                    request.Content?.Headers.ContentType?.MediaType));
                // Every call gets the same answer and status, so a test that needs two different
                // replies uses two handlers.
                return new HttpResponseMessage(status)
                {
                    Content = new StringContent(answer, Encoding.UTF8, "application/json"),
                    RequestMessage = request
                };
            }
        }

        /// <summary>
        /// Builds a fresh HttpClient over the given handler on each call, so several clients can
        /// share one handler and one log.
        /// </summary>
        private static T Client<T>(RecordingHandler handler) =>
            RestService.For<T>(new HttpClient(handler) { BaseAddress = new Uri("http://server.test") });

        /// <summary>
        /// Id is left at 0, which is why the expected bodies below begin with "id":0.
        /// </summary>
        private static UserQueueDto Dto(string account) =>
            new() { Server = "s1", Account = account, Password = "p", Modes = ["daily"] };

        [Fact]
        public async Task QueueFilling_PostsTheDtosWithTheGameInTheQuery()
        {
            var handler = new RecordingHandler();
            var api = Client<ITaskAssignmentApi>(handler);

            await api.PostEnqueueAsync("Ghost", Dto("a"));
            await api.PostBatchAsync("Ghost", [Dto("b"), Dto("c")]);
            await api.PostPriorityAsync("Viking", [Dto("d")]);

            // All three posts carry the game in the query string, not in the path or body.
            Assert.Equal(
                ["POST /api/Users/Queues?game=Ghost", "POST /api/Users/Queues/Batch?game=Ghost",
                    "POST /api/Users/Queues/Priority?game=Viking"],
                handler.Calls.Select(c => c.Request));
            // The exact string pins camelCase names, property order and the absence of
            // indentation; the batch call below sends a JSON array instead of a single object.
            Assert.Equal("{\"id\":0,\"server\":\"s1\",\"account\":\"a\",\"password\":\"p\",\"modes\":[\"daily\"]}",
                handler.Calls[0].Body);
            Assert.StartsWith("[{\"id\":0,\"server\":\"s1\",\"account\":\"b\"", handler.Calls[1].Body);
            Assert.Contains("\"account\":\"c\"", handler.Calls[1].Body);
        }

        [Fact]
        public async Task GetUserAndStatus_ReadTheDtoAndTheStatusByName()
        {
            var userHandler = new RecordingHandler(
                "{\"data\":{\"id\":4,\"server\":\"s1\",\"account\":\"a\",\"password\":\"p\",\"modes\":[]},\"message\":\"ok\"}");
            // The status arrives as the enum's name rather than a number, so this passes only if
            // the client reads enums from strings.
            var statusHandler = new RecordingHandler("{\"data\":\"IsSuspend\",\"message\":\"suspended\"}");

            var user = await Client<ITaskAssignmentApi>(userHandler).GetUserAsync("Ghost");
            var status = await Client<ITaskAssignmentApi>(statusHandler).GetStatusAsync("Ghost");

            Assert.Equal("GET /api/Users/Queues?game=Ghost", userHandler.Calls.Single().Request);
            Assert.Equal((4, "a", "ok"), (user.Data.Id, user.Data.Account, user.Message));
            Assert.Equal("GET /api/Users/Queues/Status?game=Ghost", statusHandler.Calls.Single().Request);
            Assert.Equal(UserServiceStatus.IsSuspend, status.Data);
        }

        [Fact]
        public async Task QueueControl_SendsDeleteAllSuspendAndUnSuspend()
        {
            var handler = new RecordingHandler();
            var api = Client<ITaskAssignmentApi>(handler);

            await api.DeleteAllAsync("Ghost");
            await api.PutSuspendAsync("Ghost");
            await api.PutUnSuspendAsync("Ghost");

            Assert.Equal(
                ["DELETE /api/Users/Queues/All?game=Ghost", "PUT /api/Users/Queues/Suspend?game=Ghost",
                    "PUT /api/Users/Queues/UnSuspend?game=Ghost"],
                handler.Calls.Select(c => c.Request));
        }

        [Fact]
        public async Task Computers_PutTheCodeInThePathAndReadTheList()
        {
            // lastWorkingTime has no offset; DateTime equality compares ticks and ignores Kind, so
            // the parsed value equals the DateTime built below.
            var handler = new RecordingHandler(
                "{\"data\":[{\"id\":1,\"code\":\"CPU-1\",\"lastWorkingTime\":\"2026-12-13T10:00:00\"}],\"message\":\"\"}");
            var api = Client<ITaskAssignmentApi>(handler);

            await api.PingAsync("CPU-1");
            var computers = await api.GetComputersAsync();
            await api.DeleteComputerAsync("CPU-1");

            // The computer code goes into the path, not the query, for all three computer calls.
            Assert.Equal(["POST /api/Computers/CPU-1/ping", "GET /api/Computers", "DELETE /api/Computers/CPU-1"],
                handler.Calls.Select(c => c.Request));
            var computer = Assert.Single(computers.Data);
            Assert.Equal(("CPU-1", new DateTime(2026, 12, 13, 10, 0, 0)), (computer.Code, computer.LastWorkingTime));
        }

        [Fact]
        public async Task PostErrorAsync_SendsThePlainText()
        {
            var handler = new RecordingHandler();

            await Client<ITaskAssignmentApi>(handler).PostErrorAsync("掉線了");

            // The whole tuple is compared, so the text must go out as is under text/plain, not as
            // a quoted JSON string.
            Assert.Equal(("POST /api/Errors", "掉線了", "text/plain"), handler.Calls.Single());
        }

        [Fact]
        public async Task PostUserEventAsync_SendsTheActionByName()
        {
            var handler = new RecordingHandler();

            // The body is parsed rather than compared as text, so the check does not depend on
            // whether the Chinese enum name is escaped.
            await Client<ITaskAssignmentApi>(handler).PostUserEventAsync(9, new UserEventRequest { Event = EventAction.珍品 });

            var (request, body, _) = handler.Calls.Single();
            Assert.Equal("POST /api/Users/9/Events", request);
            Assert.Equal("珍品", JsonDocument.Parse(body!).RootElement.GetProperty("event").GetString());
        }

        [Fact]
        public async Task PatchUserAsync_SendsTheChangesAndReadsTheAnswer()
        {
            // Only Level is set; the assertion looks for that field alone, so the other fields may
            // be sent as null or left out.
            var handler = new RecordingHandler("{\"data\":{\"id\":9},\"message\":\"updated\"}");

            var response = await Client<ITaskAssignmentApi>(handler).PatchUserAsync(9, new UpdateUserRequest { Level = 30 });

            Assert.Equal("PATCH /api/Users/9", handler.Calls.Single().Request);
            Assert.Contains("\"level\":30", handler.Calls.Single().Body);
            Assert.Equal("updated", response.Message);
        }

        [Fact]
        public async Task UploadFileAsync_SendsAMultipartPartNamedFile()
        {
            var handler = new RecordingHandler("{\"data\":\"log.txt\",\"message\":\"\"}");
            // StreamPart supplies the file name and content type of the part; the part's form name
            // comes from the client method.
            var part = new StreamPart(new MemoryStream(Encoding.UTF8.GetBytes("log content")), "log.txt", "text/plain");

            var response = await Client<ITaskAssignmentApi>(handler).UploadFileAsync(part);

            var (request, body, contentType) = handler.Calls.Single();
            Assert.Equal(("POST /api/Files/upload", "multipart/form-data"), (request, contentType));
            // The boundary text is fixed by the client, so it can be matched literally.
            Assert.Contains("----MyGreatBoundary", body);
            // name=file matches the IFormFile parameter named file that the upload route binds.
            Assert.Contains("name=file; filename=log.txt", body);
            Assert.Contains("log content", body);
            Assert.Equal("log.txt", response.Data);
        }

        [Fact]
        public async Task GetCertificationAsync_SendsGameInPathAndIdsInQuery_AndRaisesOnRefusal()
        {
            // versionType is given as the number 2, which the assertion below expects to be read
            // as Versions.Free; the lower-case uuid key fills UUID.
            var handler = new RecordingHandler("{\"uuid\":\"u-1\",\"cpuId\":\"c-1\",\"id\":3,\"versionType\":2}");
            var refused = new RecordingHandler("{}", HttpStatusCode.Forbidden);

            var certification = await Client<ICertificationApi>(handler).GetCertificationAsync("Ghost", "u-1", "c-1");
            // A 403 is not turned into a null result but thrown as ApiException carrying the
            // status, which is what the example program catches.
            var error = await Assert.ThrowsAsync<ApiException>(
                () => Client<ICertificationApi>(refused).GetCertificationAsync("Ghost", "u-1", "c-1"));

            // The game is the last path segment, and both ids go in the query in parameter order.
            Assert.Equal("GET /api/Ghost?uuid=u-1&cpuId=c-1", handler.Calls.Single().Request);
            Assert.Equal(("u-1", 3, Versions.Free), (certification!.UUID, certification.Id, certification.VersionType));
            Assert.Equal(HttpStatusCode.Forbidden, error.StatusCode);
        }

        [Fact]
        public async Task GetTimeAsync_ReturnsTheRawString()
        {
            // The body is not JSON, so this passes only if GetTimeAsync returns the raw text
            // without deserializing it.
            var handler = new RecordingHandler("2026-12-13 10:00:00");

            Assert.Equal("2026-12-13 10:00:00", await Client<ICertificationApi>(handler).GetTimeAsync());
            Assert.Equal("GET /api/Time", handler.Calls.Single().Request);
        }
    }
}
