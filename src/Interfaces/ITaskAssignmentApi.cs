/*
 * Declares the HTTP routes that Refit turns into a client: per-game queue reads and writes,
 * computer listing, pinging and removal, error posting, user events and partial updates, and a
 * multipart upload. Refit fills {placeholders} from same-named parameters, puts [Query] values in
 * the query string and serializes [Body] values as content. Every token passed cancels the
 * underlying request.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ClassLibraryShared.Models;
using Refit;

namespace ClassLibraryShared.Interfaces
{
    public interface ITaskAssignmentApi
    {
        /// <summary>
        /// game is a plain string, not the Game enum, so callers pass its text. The response body
        /// is deserialized into the project's ApiResponse wrapper.
        /// </summary>
        [Get("/api/Users/Queues")]
        Task<Models.ApiResponse<UserQueueDto>> GetUserAsync(
            [Query] string game, CancellationToken cancellationToken = default);

        [Get("/api/Users/Queues/Status")]
        Task<Models.ApiResponse<UserServiceStatus>> GetStatusAsync(
            [Query] string game, CancellationToken cancellationToken = default);

        /// <summary>
        /// A bare Task discards the response body, but Refit still raises ApiException on a
        /// non-success status.
        /// </summary>
        [Post("/api/Users/Queues")]
        Task PostEnqueueAsync(
            [Query] string game, [Body] UserQueueDto userQueue,
            CancellationToken cancellationToken = default);

        [Post("/api/Users/Queues/Batch")]
        Task PostBatchAsync(
            [Query] string game, [Body] List<UserQueueDto> userQueues,
            CancellationToken cancellationToken = default);

        [Post("/api/Users/Queues/Priority")]
        Task PostPriorityAsync(
            [Query] string game, [Body] List<UserQueueDto> userQueues,
            CancellationToken cancellationToken = default);

        [Delete("/api/Users/Queues/All")]
        Task DeleteAllAsync(
            [Query] string game, CancellationToken cancellationToken = default);

        [Put("/api/Users/Queues/Suspend")]
        Task PutSuspendAsync(
            [Query] string game, CancellationToken cancellationToken = default);

        [Put("/api/Users/Queues/UnSuspend")]
        Task PutUnSuspendAsync(
            [Query] string game, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the queue routes, the computer routes take no game value and are keyed only by
        /// code.
        /// </summary>
        [Post("/api/Computers/{code}/ping")]
        Task PingAsync(string code, CancellationToken cancellationToken = default);

        [Get("/api/Computers")]
        Task<Models.ApiResponse<List<Computer>>> GetComputersAsync(
            CancellationToken cancellationToken = default);

        [Delete("/api/Computers/{code}")]
        Task DeleteComputerAsync(string code, CancellationToken cancellationToken = default);

        /// <summary>
        /// The string goes through Refit's content serializer as the request body, not as a query
        /// or form field.
        /// </summary>
        [Post("/api/Errors")]
        Task PostErrorAsync([Body] string error, CancellationToken cancellationToken = default);

        [Post("/api/Users/{id}/Events")]
        Task PostUserEventAsync(int id, [Body] UserEventRequest request,
            CancellationToken cancellationToken = default);

        [Patch("/api/Users/{id}")]
        Task<Models.ApiResponse<object>> PatchUserAsync(
            int id, [Body] UpdateUserRequest request,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// The attribute fixes the boundary text, and AliasAs names the form part "file" regardless
        /// of the parameter name.
        /// </summary>
        [Multipart("----MyGreatBoundary")]
        [Post("/api/Files/upload")]
        Task<Models.ApiResponse<string>> UploadFileAsync(
            [AliasAs("file")] StreamPart file, CancellationToken cancellationToken = default);
    }
}
