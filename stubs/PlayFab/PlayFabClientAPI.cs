// Stand-in for PlayFab's client API (PlayFab, PlayFab.ClientModels), written for this project: the
// sign-in call that PlayfabLoginRegister makes. No service, no accounts and nothing stored: a user
// name of 3 to 20 letters or digits with a password of 6 to 100 characters signs in; anything else
// fails with a message saying what is wrong. The callback is called at once, inside the call.
using System;
using PlayFab.ClientModels;

namespace PlayFab.ClientModels
{
    public class LoginWithPlayFabRequest
    {
        public string Username;
        public string Password;
    }

    public class LoginResult
    {
    }
}

namespace PlayFab
{
    public class PlayFabError
    {
        // One line: the message, then each detail as "field: what is wrong".
        internal string report;

        public string GenerateErrorReport()
        {
            return report;
        }
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            string name = request.Username;
            string password = request.Password;
            string problems = "";
            bool nameOk = name.Length >= 3 && name.Length <= 20;
            foreach (char c in name)
            {
                nameOk = nameOk && char.IsLetterOrDigit(c);
            }
            if (!nameOk)
            {
                problems += "; Username: must be 3 to 20 letters or digits";
            }
            if (password.Length < 6 || password.Length > 100)
            {
                problems += "; Password: must be 6 to 100 characters";
            }
            if (problems == "")
            {
                resultCallback(new LoginResult());
            }
            else
            {
                errorCallback(new PlayFabError { report = "Invalid input parameters" + problems });
            }
        }
    }
}
