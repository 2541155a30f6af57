using UnityEngine;
using UnityEngine.SceneManagement;
public class menu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Scene names must match entries in the build settings or loading fails.
    /// </summary>
    public void startup()
    {
        SceneManager.LoadScene("SampleScene");

    }

    /// <summary>
    /// Quit has no effect in the editor, only in a built player.
    /// </summary>
    public void nvm()
    {
        Application.Quit();
    
    }

    public void backup()
    
    {
        SceneManager.LoadScene("menu");
    }
}
