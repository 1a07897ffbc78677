/*
 * Drives the mode-selection menu. Awake shows or hides a banner according to
 * dataGame.Banneroutgameon, and the public methods store the chosen mode and team style through
 * GameHelper, then load scenes. Choosing a mode also switches Photon between offline and online.
 * LoadScene may first show a popup offering practice, and LoadSceneNoPractice may show one
 * offering to resume a started tournament. In both cases the scene loads inside a popup callback,
 * so the scene may not have changed when the method returns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Fendator;

public class GameModeScript : MonoBehaviour 
{
    /// <summary>
    /// The integer values 0 to 3 are what gets saved under "mode", so reordering the members
    /// changes how saved values are read.
    /// </summary>
    public enum GameMode
    {
        Quick,
        Tournament,
        Multiplayer,
        Practice
    }
    public DataGame dataGame;
    AdmoBannerManager admobBannerManager;
    void Awake()
    {
        admobBannerManager = UnityEngine.Object.FindObjectOfType<AdmoBannerManager>();
        Debug.Log("show banner top");
        if (dataGame.Banneroutgameon == 1)
        {
            Debug.Log("Awake dataGame.Banneroutgameon show");
            if (AdsManager.Instance != null)
            {
                AdsManager.Instance.ShowBanerAds();
            }
            else
            {
                Debug.Log("AdsManager.Instance null");
            }
        }
        else
        {
            Debug.Log("Awake dataGame.Banneroutgameon hide");
            admobBannerManager.HideAdmob();
        }
    }
    public void SetGameMode(int mode)
    {
        // Integer overload for UI events, for example 3 selects Practice.
        SetGameMode((GameMode)mode);
    }

    
    public void SetGameMode(GameMode mode)
    {
        // Every mode except Multiplayer disconnects and turns on offline mode. Multiplayer only
        // turns offline mode off and does not connect here.
        if (mode != GameMode.Multiplayer)
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.offlineMode = true;
        }
        else
        {
            PhotonNetwork.offlineMode = false;
        }
        GameHelper.SetGameMode(mode);
    }


  
    
    public void SetStyle(int style)
    {
        GameHelper.Set2v2(style);
    }

    public void LoadScene(string sceneName)
    {
        // The practice prompt appears only when practice was never done, the current mode is not
        // Practice and the difficulty is nonzero.
        if (!GameHelper.HadPractice() && GameHelper.GetGameMode() != GameMode.Practice
            && Data.Instance.difficulty != 0 )
        {
            string help = LanguageManager.Instance.Get("helpNoPractice");
            PopupManager pm = PopupManager.Instance;
            // "No" loads the scene directly and records practice as done so the prompt does not
            // return. "Yes" switches to Practice with style 0 and does not set that record.
            pm.SetupLeft(true, () =>
            {
                LoadSceneNoPractice(sceneName);
                GameHelper.SetPractice(1);
            }, LanguageManager.Instance.Get("no"));
            pm.SetupRight(true, () =>
            {
                SetGameMode(GameMode.Practice);
                SetStyle(0);
                LoadSceneNoPractice(sceneName);
            }, LanguageManager.Instance.Get("yes"));
            pm.ShowPanel(help, LanguageManager.Instance.Get("info"));
            return;
        }
        LoadSceneNoPractice(sceneName);
    }

    public void LoadSceneNoPractice(string sceneName)
    {
        // Difficulty 0 forces Practice mode, so the tournament check below can never match at that
        // difficulty.
        if (Data.Instance.difficulty == 0)
        {
            SetGameMode(GameMode.Practice);
            SetStyle(0);
        }
        if (GameHelper.GetGameMode() == GameMode.Tournament && TournamentManager.Instance.IsStarted() )
        {
            TournamentManager.Instance.LoadData();
            string help = LanguageManager.Instance.Get("startedTournament");
            // The "#" placeholder gets the team size and "$" gets the localized player team name.
            string mode = !TournamentManager.Instance.Info.is2v2 ? "3v3" : "2v2";
            help = help.Replace("#", mode);
            help = help.Replace("$", LanguageManager.Instance.Get( TournamentManager.Instance.Info.playerTeam.name) );
            // "Start new" loads the requested scene, while "continue" restores the loaded
            // tournament data and opens the tournament scene.
            PopupManager.Instance.SetupLeft(true, () =>
            {
                SceneManager.LoadScene(sceneName);
            }, LanguageManager.Instance.Get("startNew"));
            PopupManager.Instance.SetupRight(true, () =>
            {
                TournamentManager.Instance.InitializeFromLoadedData();
                SceneManager.LoadScene("7 tournament");
            }, LanguageManager.Instance.Get("continue"));
            PopupManager.Instance.ShowPanel(help, LanguageManager.Instance.Get("info"));
            return;
        }
        Debug.Log("LoadSceneNoPractice:" + sceneName);
        SceneManager.LoadScene(sceneName);
    }
}
