/*
 * Keeps one instance across scene loads and changes scene behind a fade: ChangeScene fades the UI
 * to black, then the fade-end handler loads the scene, fades back to clear and notifies listeners.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private int currentScene;

    public System.Action OnChangeScene;

    public static GameManager Instance;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void ChangeScene(int scene)
    {
        Debug.Log("Change SCENE CALLED");
        UIManager.Instance.OnFadeEnded += OnFadeEnd;
        currentScene = scene;
        UIManager.Instance.FadeToColor(Color.black);
    }

    private void OnFadeEnd()
    {
        

        SceneManager.LoadScene(currentScene);


        UIManager.Instance.FadeToColor(new Color(0, 0, 0, 0));
        // Unsubscribing here means each ChangeScene call reacts only to the end of its own fade.
        UIManager.Instance.OnFadeEnded -= OnFadeEnd;
        OnChangeScene?.Invoke();
    }
}
