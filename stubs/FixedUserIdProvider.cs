// Stand-in for the caller's sign-in: always gives the user id it was created with.
using CalbeTia.Core.Services;

namespace CalbeTia.Core.Stubs
{
    public class FixedUserIdProvider : ICurrentUserIdProvider
    {
        private readonly string userId;

        public FixedUserIdProvider(string userId)
        {
            this.userId = userId;
        }

        public string GetUserId()
        {
            return userId;
        }
    }
}
