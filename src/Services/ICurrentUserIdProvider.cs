/*
 * Supplies the current user's id as a string.
 */
using CalbeTia.Core.Entities;
using System.Security.Claims;

namespace CalbeTia.Core.Services
{
    public interface ICurrentUserIdProvider
    {
        string GetUserId();
    }
}
