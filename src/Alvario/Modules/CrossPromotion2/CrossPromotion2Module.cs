/*
 * Shows a cross-promotion web page in an embedded web view and tracks installs of promoted apps so
 * they can be reported to the promotion server. SetGameData has to run first, because it builds
 * the game data that OpenWebview, CheckForNewInstalls, GetCrosspromoData and RegisterInstall all
 * read. Messages posted by the page's JavaScript reach OnMessageFromJS, which hands them to
 * handlers that either answer through EvaluateJS or open URLs. InstallApp stores a hash-signed
 * pending install in PlayerPrefs. CheckForNewInstalls later reloads that list and, for each app
 * now on the device whose hash matches, starts RegisterInstall, whose success removes the entry
 * and notifies both the page and listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alvario.Helper;
using Alvario.Modules.Core;
using UnityEngine;
using Alvario.Modules.Crosspromotion2;

namespace Alvario.Modules.CrossPromotion2
{
    public class CrossPromotion2Module : MonoBehaviour, ICrossPromotion2Module, IModule
    {
        public event System.Action EventClose;
        public event System.Action EventOpen;
        public event System.Action<string> EventError;
        public event System.Action EventInstallAvailable;
        public event System.Action<int> EventInstallRegistered;
        public event System.Action<CrossPromotionPage> EventPageChanged;

        /// <summary>
        /// Created lazily by CreateWebView and then reused, because Close only hides it.
        /// </summary>
        private WebViewObject _webViewObject;
        /// <summary>
        /// Added on the first CreateWebView call; until then CheckForNewInstalls returns early, so
        /// no install checks happen before the first Open.
        /// </summary>
        private WhatsUpPlugin _whatsUpPlugin;
        /// <summary>
        /// In-memory list of pending installs; it is replaced from PlayerPrefs whenever the key
        /// exists in CheckForNewInstalls and saved after every change.
        /// </summary>
        private CrossPromotionInstalls _installs = new CrossPromotionInstalls();
        private CrossPromotionGameData _gameData;
        /// <summary>
        /// Set by Open and cleared at the very end of Close, so a second Open while the page is
        /// showing does nothing.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Hashes whose RegisterInstall request is still in flight; HashSet.Add returning false
        /// stops a second request for the same install when checks overlap, such as Open followed
        /// by a resume.
        /// </summary>
        private HashSet<string> _pendingRegistrations = new HashSet<string>();

        public void Open()
        {
            // Returning here avoids reloading the page and raising EventOpen twice.
            if (_isOpen)
            {
                return;
            }
            _isOpen = true;

            OpenWebview();
            if (EventOpen != null)
                EventOpen();

            // Registers any installs that completed while the page was closed as soon as it opens.
            CheckForNewInstalls();
        }


        public void Close()
        {
            // Installs are checked before the view is hidden, and the promoted-game data is then
            // refetched so EventInstallAvailable reflects the latest state.
            CheckForNewInstalls();

            DestroyWebView();

            StartCoroutine(GetCrosspromoData());


            if (EventClose != null)
                EventClose();

            // Reset only after EventClose handlers run, so an Open called from inside a handler
            // still sees the page as open and returns.
            _isOpen = false;
        }

        private void OpenWebview()
        {
            // The game data goes out as JSON, URL-escaped so that it travels as a single query
            // parameter.
            string escapedGameData = WWW.EscapeURL(_gameData.ToJsonString(), Encoding.UTF8);
            // The tick count makes every load URL different, so a cached response is never reused.
            long noCache = DateTime.Now.Ticks;

            string url = CrossPromotionStatic.ApiUrl + "crosspromo2/" + "1.1" + "/";
            url += "?crossPromoData=" + escapedGameData + "&no-cache=" + noCache;
            CreateWebView();

            // Unity's implicit bool is false for a null or destroyed object, so nothing is loaded
            // when no web view exists.
            if (_webViewObject)
            {
                _webViewObject.SetMargins(0, 0, 0, 0);
                _webViewObject.SetVisibility(true);
                _webViewObject.LoadURL(url);
            }
        }

        private void CreateWebView()
        {
            if (_whatsUpPlugin == null)
            {
                _whatsUpPlugin = this.gameObject.AddComponent<WhatsUpPlugin>();
            }

            if (_webViewObject == null)
            {
                try
                {
                    _webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

                    // The first callback routes page messages to OnMessageFromJS, the second
                    // forwards errors to EventError, and the third only logs page loads.
                    _webViewObject.Init(
                        msg =>
                        {
                            Debug.Log(string.Format("CallFromJS[{0}]", msg));
                            OnMessageFromJS(msg);
                        },
                        false,
                        string.Empty,
                        msg =>
                        {
                            Debug.Log(string.Format("CallOnError[{0}]", msg));
                            if (EventError != null)
                                EventError(msg);
                        },
                        null,
                        msg =>
                        {
                            Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                        },
                        false
                    );

                    // The view starts hidden; OpenWebview makes it visible only after setting zero
                    // margins and before loading the URL.
                    _webViewObject.SetVisibility(false);

                    // Keeps the reused web view alive across scene loads.
                    DontDestroyOnLoad(_webViewObject);
                }
                catch (Exception)
                {
                    if (EventError != null)
                        EventError("Could not initialize webview.");
                }
            }
        }

        /// <summary>
        /// The view is hidden rather than destroyed, so CreateWebView's null check reuses it on the
        /// next Open.
        /// </summary>
        private void DestroyWebView()
        {
            if (_webViewObject)
            {
                _webViewObject.SetVisibility(false);
            }
        }

        public void Dispose()
        {
        }

        public void OnGameInitialized()
        {
        }

        public void OnRegister()
        {
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // On resume, installs are rechecked, since the user may have installed a promoted app
            // in the store while the game was paused.
            if (pauseStatus == false)
            {
                CheckForNewInstalls();
            }
        }

        private void OnMessageFromJS(string rawMessage)
        {
            Debug.Log("OnMessageFromJS rawMessage:" + rawMessage);

            // Empty messages and the literal text "undefined" are ignored.
            if (string.IsNullOrEmpty(rawMessage) || rawMessage == "undefined")
            {
                return;
            }

            Debug.Log("OnMessageFromJS rawMessage:" + rawMessage);

            // The message is JSON with an action name; Enum.Parse is case-sensitive and throws on
            // a name the enum does not define.
            MessageFromJS incomingMessage = JsonUtility.FromJson<MessageFromJS>(rawMessage);

            CrossPromotionAction action = (CrossPromotionAction)Enum.Parse(typeof(CrossPromotionAction), incomingMessage.action);

            switch (action)
            {
                case CrossPromotionAction.Close:
                    Close();
                    break;
                case CrossPromotionAction.GetInstalledApps:
                    GetInstalledApps(incomingMessage.promotedPackageNames);
                    break;
                case CrossPromotionAction.GetSeenApps:
                    GetSeenApps(incomingMessage.promotedPackageNames);
                    break;
                case CrossPromotionAction.LaunchApp:
                    // URLs arrive URL-escaped from the page and are unescaped before use.
                    LaunchApp(incomingMessage.packageName, WWW.UnEscapeURL(incomingMessage.url));
                    break;
                case CrossPromotionAction.InstallApp:
                    InstallApp(incomingMessage.targetGameId, incomingMessage.packageName, WWW.UnEscapeURL(incomingMessage.url));
                    break;
                // Accepted but ignored; the page learns of registrations through
                // onInstallRegistered instead.
                case CrossPromotionAction.InstallRegistered:
                    break;
                case CrossPromotionAction.NavigateToURL:
                    NavigateToURL(WWW.UnEscapeURL(incomingMessage.url));
                    break;
                case CrossPromotionAction.Log:
                    Debug.Log("CrossPromotionAction.Log : " + incomingMessage.log);
                    break;
                case CrossPromotionAction.PageChanged:
                    // The page name is parsed only when a listener exists and the name is not
                    // empty.
                    if (EventPageChanged != null && !string.IsNullOrEmpty(incomingMessage.page))
                    { 
                        CrossPromotionPage changedPage = (CrossPromotionPage)Enum.Parse(typeof(CrossPromotionPage), incomingMessage.page);
                        EventPageChanged(changedPage);
                    }
                    break;
                default:
                    break;
            }
        }

        public void SetGameData(string userId, int gameId, int customReward = 0)
        {
            // Stores the game data, then fetches promoted games and checks for pending installs
            // under the new identity.
            _gameData = new CrossPromotionGameData(userId, gameId, customReward, CrossPromotionStatic.Language,
                CrossPromotionStatic.OS, CrossPromotionStatic.AppStore.Name);
            
            StartCoroutine(GetCrosspromoData());

            CheckForNewInstalls();
        }

        public void SetGameData(int userId, int gameId, int customReward = 0)
        {
            // Same as the string overload, with the numeric user id converted to text.
            _gameData = new CrossPromotionGameData(userId.ToString(), gameId, customReward, CrossPromotionStatic.Language,
                CrossPromotionStatic.OS, CrossPromotionStatic.AppStore.Name);

            StartCoroutine(GetCrosspromoData());

            CheckForNewInstalls();
        }

        private void InstallRegistered(CrossPromotionInstallData installData)
        {
            // Drops the registered entry and persists the shorter list so it is not registered
            // again.
            _installs.CrossPromotionInstallData = _installs.CrossPromotionInstallData.Where(id => id != installData).ToArray();
            SavePlayerPrefsData();

            // Tells the page which target game id was registered.
            string jsCode = "onInstallRegistered('" + installData.GameId + "')";
            _webViewObject.EvaluateJS(jsCode);

            if (EventInstallRegistered != null)
                EventInstallRegistered(installData.GameId);
        }

        private void LaunchApp(string packageName, string url)
        {
            Debug.Log("LaunchApp " + packageName);

            // An installed app is launched directly; otherwise the URL is opened instead.
            if (_whatsUpPlugin.IsAppInstalled(packageName))
            {
                _whatsUpPlugin.LaunchApp(packageName);
            }
            else
            {
                NavigateToURL(url);
            }
        }

        private void InstallApp(int targetGameId, string packageName, string url)
        {
            // The hash input is user id, game id, target id and the secret concatenated without
            // separators; for example, user "42", game 7 and target 9 give "4279" followed by the
            // secret. CheckForNewInstalls rebuilds the same string to validate entries, so both
            // must stay identical.
            string preHash = _gameData.UserId.ToString() + _gameData.GameId.ToString() + targetGameId.ToString() + CrossPromotionStatic.Secret;
            string expectedHash = CrossPromotionStatic.CalculateHash(preHash);

            CrossPromotionInstallData installData = new CrossPromotionInstallData { GameId = targetGameId, Hash = expectedHash, PackageName = packageName };

            List<CrossPromotionInstallData> list = _installs.CrossPromotionInstallData.ToList();
            bool contains = false;

            // The hash depends only on user, game and target, so tapping install twice for one
            // target keeps a single entry.
            foreach (CrossPromotionInstallData d in list)
            {
                if (d.Hash == installData.Hash)
                {
                    contains = true;
                    break;
                }
            }

            if (contains == false)
            {
                list.Add(installData);
            }

            _installs.CrossPromotionInstallData = list.ToArray();

            // Saved before NavigateToURL leaves the app, so the entry persists even if the game is
            // not resumed.
            SavePlayerPrefsData();

            NavigateToURL(url);
        }

        private void SavePlayerPrefsData()
        {
            // The whole pending list is saved as one JSON string under a single key.
            string json = JsonUtility.ToJson(_installs);
            Debug.LogWarning("SavePlayerPrefsData " + json);

            PlayerPrefs.SetString(CrossPromotionStatic.PlayerPrefsKey, json);
            PlayerPrefs.Save();
        }

        private void LoadPlayerPrefsData()
        {
            // Called only after a HasKey check in CheckForNewInstalls.
            string json = PlayerPrefs.GetString(CrossPromotionStatic.PlayerPrefsKey);
            Debug.Log("LoadPlayerPrefsData " + json);

            _installs = JsonUtility.FromJson<CrossPromotionInstalls>(json);
        }

        private void NavigateToURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Answers the page with the installed subset as comma-separated text; for ["a","b","c"]
        /// with a and c installed, "a,c," is trimmed to "a,c", and with none installed an empty
        /// string is sent.
        /// </summary>
        private void GetInstalledApps(string[] data)
        {
            string inputPackageNames = string.Empty;

            foreach (string packageName in data)
            {
                bool isInstalled = _whatsUpPlugin.IsAppInstalled(packageName);

                if (isInstalled)
                {
                    inputPackageNames += packageName + ",";
                }
            }

            if (!string.IsNullOrEmpty(inputPackageNames))
            {
                inputPackageNames = inputPackageNames.Substring(0, inputPackageNames.LastIndexOf(","));
            }

            string jsCode = "setInstalledApps('" + inputPackageNames + "')";

            Debug.Log("GetInstalledApps " + jsCode);

            _webViewObject.EvaluateJS(jsCode);
        }

        /// <summary>
        /// Reports packages seen on an earlier request; a package's first request only marks it, so
        /// ["a"] yields "" the first time and "a" afterwards.
        /// </summary>
        private void GetSeenApps(string[] data)
        {
            string inputPackageNames = string.Empty;

            foreach (string packageName in data)
            {
                if (PlayerPrefs.HasKey("seen_" + packageName))
                {
                    inputPackageNames += packageName + ",";
                }
                else
                {
                    PlayerPrefs.SetInt("seen_" + packageName, 1);
                }
            }

            if (!string.IsNullOrEmpty(inputPackageNames))
            {
                inputPackageNames = inputPackageNames.Substring(0, inputPackageNames.LastIndexOf(","));
            }

            string jsCode = "setSeenApps('" + inputPackageNames + "')";

            Debug.Log("GetSeenApps " + jsCode);

            _webViewObject.EvaluateJS(jsCode);
        }

        private void CheckForNewInstalls()
        {
            // Both the plugin (from the first Open) and game data (from SetGameData) are required.
            if (_whatsUpPlugin == null || _gameData == null)
            {
                return;
            }

            if (PlayerPrefs.HasKey(CrossPromotionStatic.PlayerPrefsKey))
            {
                LoadPlayerPrefsData();
            }

            foreach (CrossPromotionInstallData installData in _installs.CrossPromotionInstallData)
            {
                bool isInstalled = _whatsUpPlugin.IsAppInstalled(installData.PackageName);

                if (isInstalled == false)
                {
                    continue;
                }

                string preHash = _gameData.UserId.ToString() + _gameData.GameId.ToString() + installData.GameId.ToString() + CrossPromotionStatic.Secret;
                string expectedHash = CrossPromotionStatic.CalculateHash(preHash);

                // An entry whose hash does not match the current user and game is skipped, and one
                // that is already pending is not sent twice.
                if (installData.Hash == expectedHash && _pendingRegistrations.Add(installData.Hash))
                {
                    StartCoroutine(RegisterInstall(installData));
                }
            }
        }

        /// <summary>
        /// Queries the promoted-game list with the game's id, language, OS, store and user, and
        /// raises EventInstallAvailable at most once per call.
        /// </summary>
        private IEnumerator GetCrosspromoData()
        {
            string url = CrossPromotionStatic.ApiUrl + CrossPromotionStatic.ApiController + "/";

            string urlParams = "?";
            urlParams += "pure_game=" + _gameData.GameId + "&";
            urlParams += "lang=" + _gameData.Lang + "&";
            urlParams += "os=" + _gameData.OS + "&";
            urlParams += "store=" + _gameData.Store + "&";
            urlParams += "userId=" + _gameData.UserId;
            long noCache = DateTime.Now.Ticks;

            url += urlParams + "&no-cache=" + noCache;

            Dictionary<string, string> headers = new Dictionary<string, string>
            {
                { "User-Agent", "Unity" }
            };

            WWW request = new WWW(url, null, headers);

            yield return request;

            while (!request.isDone)
            {
                yield return null;
            }

            // Network errors end the coroutine without raising any event.
            if (!string.IsNullOrEmpty(request.error))
            {
                yield break;
            }

            string requestText = request.text.Replace("\n", string.Empty);
            // The response body is a bare JSON array, which JsonUtility cannot parse at top level,
            // so it is wrapped in an object whose field name matches PromotedGames.
            string requestJson = "{\"promotedGames\":" + request.text + "}";

            PromotedGames promotedGames = JsonUtility.FromJson<PromotedGames>(requestJson);

            foreach (PromotedGame promotedGame in promotedGames.promotedGames)
            {
                // The first active promoted game that is not installed triggers the event; the
                // loop then stops.
                if (promotedGame.crosspromotion_active && promotedGame.is_installed == 0)
                {
                    if (EventInstallAvailable != null)
                    {
                        EventInstallAvailable();
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// POSTs the install as form fields; the hash lets the server verify the user, game and
        /// target combination.
        /// </summary>
        private IEnumerator RegisterInstall(CrossPromotionInstallData installData)
        {
            WWWForm form = new WWWForm();
            form.AddField("mode", "registerinstall");
            form.AddField("userId", _gameData.UserId);
            form.AddField("gameId", _gameData.GameId);
            form.AddField("targetId", installData.GameId);
            form.AddField("lang", _gameData.Lang);
            form.AddField("hash", installData.Hash);

            WWW request = new WWW(CrossPromotionStatic.ApiUrl + CrossPromotionStatic.ApiController + "/", form);

            yield return request;

            // The pending mark is cleared whatever the outcome, so a failed request can be retried
            // on the next check.
            _pendingRegistrations.Remove(installData.Hash);

            // Only these two exact response texts count as success; anything else leaves the entry
            // stored for a later retry.
            bool success = request.text == "{\"status\":\"OK\"}" || request.text == "{\"status\":\"ALREADY_INSTALLED\"}";

            if (success)
            {
                InstallRegistered(installData);
            }
        }

        /// <summary>
        /// Filled by JsonUtility by matching field names to the page's JSON keys; absent keys leave
        /// null or zero.
        /// </summary>
        [Serializable]
        private struct MessageFromJS
        {
            public string action;
            public string message;
            public string url;
            public string log;
            public int targetGameId;
            public string page;
            public string packageName;
            public string[] promotedPackageNames;
        }

        /// <summary>
        /// Field names must match the server's JSON keys for JsonUtility to fill them.
        /// </summary>
        [Serializable]
        public struct PromotedGame
        {
            public bool crosspromotion_active;
            public int is_installed;
            public string identifier;
        }

        [Serializable]
        public struct PromotedGames
        {
            public PromotedGame[] promotedGames;
        }
    }
}
