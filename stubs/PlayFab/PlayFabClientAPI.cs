// Stand-in for PlayFab's client API (PlayFab, PlayFab.ClientModels), written for this project: the
// sign-in call that PlayfabLoginRegister makes. No service, no accounts and nothing stored: a user
// name of 3 to 20 letters or digits with a password of 6 to 100 characters signs in; anything else
// fails with a message saying what is wrong. The callback is called at once, inside the call.
using System;
using System.Collections.Generic;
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
        public string PlayFabId;
    }
}

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails = new Dictionary<string, List<string>>();

        // One line: the message, then each detail as "field: what is wrong".
        public string GenerateErrorReport()
        {
            string report = ErrorMessage;
            foreach (KeyValuePair<string, List<string>> detail in ErrorDetails)
            {
                foreach (string message in detail.Value)
                {
                    report += "; " + detail.Key + ": " + message;
                }
            }
            return report;
        }
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            string name = request.Username ?? "";
            string password = request.Password ?? "";
            PlayFabError error = new PlayFabError { ErrorMessage = "Invalid input parameters" };
            bool nameOk = name.Length >= 3 && name.Length <= 20;
            foreach (char c in name)
            {
                nameOk = nameOk && char.IsLetterOrDigit(c);
            }
            if (!nameOk)
            {
                error.ErrorDetails["Username"] = new List<string> { "must be 3 to 20 letters or digits" };
            }
            if (password.Length < 6 || password.Length > 100)
            {
                error.ErrorDetails["Password"] = new List<string> { "must be 6 to 100 characters" };
            }
            if (error.ErrorDetails.Count > 0)
            {
                errorCallback?.Invoke(error);
                return;
            }
            // A stable id made from the name (FNV-1a), 16 hex digits like PlayFab's ids.
            ulong hash = 14695981039346656037;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 1099511628211;
            }
            resultCallback?.Invoke(new LoginResult { PlayFabId = hash.ToString("X16") });
        }
    }
}
