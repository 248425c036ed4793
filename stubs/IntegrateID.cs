// Stand-in for the maker's ID service (sign-in), which is not rebuilt: no user is ever signed in.
namespace Privilge.IntegrateEvritraID
{
    public class IntegrateID
    {
        private static readonly IntegrateID instance = new IntegrateID();

        public static IntegrateID GetInstance()
        {
            return instance;
        }

        public string GetEvritraIDBriefly()
        {
            return Session.Instance.Lenovoid;
        }

        public void dispose()
        {
        }
    }

    public class Session
    {
        public static readonly Session Instance = new Session();

        public string Lenovoid { get; private set; } = string.Empty;
    }
}
