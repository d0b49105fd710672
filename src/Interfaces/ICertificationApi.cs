/*
 * Refit contract for two GET calls: a per-game certification looked up by uuid and cpuId query
 * values, and a time string.
 */
using ClassLibraryShared.Models;
using Refit;

namespace ClassLibraryShared.Interfaces
{
    public interface ICertificationApi
    {
        [Get("/api/{game}")]
        Task<Certification?> GetCertificationAsync(string game, [Query] string uuid, [Query] string cpuId);

        [Get("/api/Time")]
        Task<string?> GetTimeAsync();
    }
}
