// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, the Guide and the
// marketplace), which MonoGame does not have. There is no sign-in service here: creating the
// component, reading a signed-in gamer, signing in and opening the marketplace throw
// GamerServicesNotAvailableException, which the game catches at each such call. The game is
// unpaid: Guide.IsTrialMode answers true unless a test sets it. Message boxes show nothing: they
// complete at once with no button chosen, and their title is written to standard output.
using System;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesNotAvailableException : Exception
    {
        public GamerServicesNotAvailableException()
            : base("Gamer services are not available on this platform.")
        {
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
            throw new GamerServicesNotAvailableException();
        }
    }

    public enum MessageBoxIcon
    {
        None,
    }

    public abstract class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get; private set; }
    }

    public sealed class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { throw new GamerServicesNotAvailableException(); }
        }
    }

    public static class Guide
    {
        /// <summary>
        /// True: the game has not been bought. Only tests set it.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            throw new GamerServicesNotAvailableException();
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new GamerServicesNotAvailableException();
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, string[] buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Guide message box: " + title);
            TaskCompletionSource<int?> box = new TaskCompletionSource<int?>(state);
            box.SetResult(null);
            if (callback != null)
                callback(box.Task);
            return box.Task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }
}
