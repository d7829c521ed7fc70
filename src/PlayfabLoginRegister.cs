using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login panel: signs the user in with PlayFab, then hands the user name to the lobby.
/// </summary>
public class PlayfabLoginRegister : MonoBehaviour
{
    [SerializeField] private InputField username;
    [SerializeField] private InputField password;

    public void OnClickLogin()
    {
        string userName = username.text;
        LoginWithPlayFabRequest request = new LoginWithPlayFabRequest { Username = userName, Password = password.text };
        PlayFabClientAPI.LoginWithPlayFab(request, result => OnLoginSuccess(userName), OnLoginFailure);
    }

    private void OnLoginSuccess(string userName)
    {
        GameObject.Find("Chester").GetComponent<LaunchManagerRoom>().ConnectToPhotonServer(userName);
    }

    private void OnLoginFailure(PlayFabError error)
    {
        Debug.LogError(error.GenerateErrorReport());
    }
}
